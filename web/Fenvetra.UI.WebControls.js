// Client script of the Fenvetra.UI.WebControls: the menu bar (__HLMenu), the tab panel (__HLTabPanel)
// and the expandable list (__HLExpandableList), called from the markup that the controls render.

var __HLMenu = {
	// The open menu panels, the root item's panel first.
	open: [],

	// Opens a panel below (2) or beside (1) the link that opens it.
	Show: function (link, panelId, position) {
		var panel = document.getElementById(panelId);
		panel.style.left = (link.offsetLeft + (position == 1 ? link.offsetWidth : 0)) + "px";
		panel.style.top = (link.offsetTop + (position == 2 ? link.offsetHeight : 0)) + "px";
		panel.style.display = "block";
		panel.style.visibility = "visible";
		this.open.push(panel);
	},

	// Closes the open panels deeper than depth.
	Close: function (depth) {
		while (this.open.length > depth) {
			var panel = this.open.pop();
			panel.style.display = "none";
			panel.style.visibility = "hidden";
		}
	},

	// The number of open panels that hold the link.
	Depth: function (link) {
		var depth = 0;
		for (var i = 0; i < this.open.length; i++) {
			if (this.open[i].contains(link)) depth = i + 1;
		}
		return depth;
	},

	Link: function (event) {
		return event.currentTarget || event.srcElement;
	},

	RootClickEvent: function (event, panelId, position) {
		var wasOpen = this.open.length > 0 && this.open[0].id == panelId;
		this.Close(0);
		if (!wasOpen) this.Show(this.Link(event), panelId, position);
		event.cancelBubble = true;
	},

	// While a menu is open, moving over another root item moves to that item's panel.
	RootMouseOverEvent: function (event, panelId, position) {
		if (this.open.length == 0 || this.open[0].id == panelId) return;
		this.Close(0);
		if (panelId != null) this.Show(this.Link(event), panelId, position);
	},

	BranchMouseOverEvent: function (event, panelId, position) {
		var link = this.Link(event);
		var depth = this.Depth(link);
		if (this.open.length > depth && this.open[depth].id == panelId) return;
		this.Close(depth);
		this.Show(link, panelId, position);
	},

	BranchClickEvent: function (event) {
		event.cancelBubble = true;
	},

	LeafMouseOverEvent: function (event) {
		this.Close(this.Depth(this.Link(event)));
	}
};

// A click elsewhere closes the menus.
document.onclick = function () {
	__HLMenu.Close(0);
};

var __HLTabPanel = {
	// Shows the container showId, hides the others named after it and marks the clicked button selected.
	TabButtonClick: function (button, showId) {
		for (var i = 1; i < arguments.length; i++) {
			var container = document.getElementById(arguments[i]);
			container.style.display = i == 1 ? "block" : "none";
			container.style.visibility = i == 1 ? "visible" : "hidden";
		}
		var cssClass = button.className.replace(/_TabButton(Selected|Unselected)$/, "");
		var buttons = button.parentNode.getElementsByTagName("a");
		for (var j = 0; j < buttons.length; j++) {
			buttons[j].className = cssClass + (buttons[j] == button ? "_TabButtonSelected" : "_TabButtonUnselected");
		}
	}
};

var __HLExpandableList = {
	// Shows or hides an item's content and swaps its image and tool tip.
	ToggleButtonClick: function (contentId, image, expandImage, collapseImage, expandToolTip, collapseToolTip) {
		var content = document.getElementById(contentId);
		var expand = content.style.display == "none";
		content.style.display = expand ? "block" : "none";
		content.style.visibility = expand ? "visible" : "hidden";
		image.src = expand ? collapseImage : expandImage;
		image.alt = image.title = expand ? collapseToolTip : expandToolTip;
	}
};
