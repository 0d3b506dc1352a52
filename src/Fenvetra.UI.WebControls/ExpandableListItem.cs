using System;
using System.Web;
using System.IO;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Fenvetra.UI.WebControls {
    /// <summary>Provides the capability to easily create multi-level expandable/collapsable content.</summary>
    [ParseChildren(false), PersistChildren(true)]
    public sealed class ExpandableListItem: WebControl {
        /// <summary>
        /// The title and tool tips are never null, because the setters map null to "". The image
        /// URLs are null when unset or blank, and null makes RenderContents pick the theme image.
        /// </summary>
        string title = "";
        string collapseImage = null;
        string expandImage = null;
        string collapseToolTip = "";
        string expandToolTip = "";
        bool expanded = false;


        /// <summary>Initializes a new instance of the <see cref="ExpandableListItem"/> class.</summary>
        public ExpandableListItem():  base("div") {
            // This class is also the prefix of every inner class, e.g.
            // "HL_ExpandableListItem_TitlePanel" and "HL_ExpandableListItem_Content".
            CssClass = "HL_ExpandableListItem";
        }


        /// <summary>Gets or sets the text displayed with the title bar.</summary>
        public string Title {
            get { return title; }
            set { title = (value == null) ? "" : value; }
        }


        /// <summary>Gets or sets whether or not the list item is expanded or collapsed.</summary>
        public bool Expanded {
            get { return expanded; }
            set { expanded = value; }
        }


        /// <summary>Gets or sets a custom collapse icon.</summary>
        public string CollapseImageUrl {
            get { return collapseImage; }
            // A whitespace-only URL counts as unset, so the theme image is used instead.
            set { collapseImage = (value == null || value.Trim() == string.Empty) ? null : value; }
        }


        /// <summary>Gets or sets a custom expand icon.</summary>
        public string ExpandImageUrl {
            get { return expandImage; }
            set { expandImage = (value == null || value.Trim() == string.Empty) ? null : value; }
        }


        /// <summary>Gets or sets a tool tip to apply to the collapse icon.</summary>
        public string CollapseToolTip {
            get { return collapseToolTip; }
            set { collapseToolTip = (value == null) ? "" : value; }
        }


        /// <summary>Gets or sets a tool tip to apply to the expand icon.</summary>
        public string ExpandToolTip {
            get { return expandToolTip; }
            set { expandToolTip = (value == null) ? "" : value; }
        }


        /// <summary>Renders the content of the control to the specified writer.</summary>
        /// <param name="output">The output stream that contains the HTML content.</param>
        protected override void RenderContents(HtmlTextWriter output) {
            string appPath = HttpContext.Current.Request.ApplicationPath;
            string expandImagePath, collapseImagePath;
            
            // At the site root ApplicationPath is "/", which would give "//App_Themes/...";
            // dropping it keeps a single leading slash.
            if (appPath == "/") appPath = "";

            expandImagePath = expandImage;
            collapseImagePath = collapseImage;

            // The current theme's image is used only if the file exists on disk. Otherwise the
            // Default theme's image is used, which also covers a page with no theme.
            if (expandImagePath == null) {
                expandImagePath = appPath + "/App_Themes/" + Page.Theme + "/Images/HL_ExpandableListItem_Expand.gif";
                if (!File.Exists(HttpContext.Current.Server.MapPath(expandImagePath)))  expandImagePath = appPath + "/App_Themes/Default/Images/HL_ExpandableListItem_Expand.gif";
            }
            if (collapseImagePath == null) {
                collapseImagePath = appPath + "/App_Themes/" + Page.Theme + "/Images/HL_ExpandableListItem_Collapse.gif";
                if (!File.Exists(HttpContext.Current.Server.MapPath(collapseImagePath))) collapseImagePath = appPath + "/App_Themes/Default/Images/HL_ExpandableListItem_Collapse.gif";
            }

            output.Write("<div class=\"" + CssClass + "_TitlePanel\">");
            // The icon shows the action a click will perform: the collapse image while expanded,
            // the expand image while collapsed.
            output.Write("<img class=\"" + CssClass + "_Control\" src=\"" + (Expanded ? collapseImagePath : expandImagePath));
            output.Write("\" onclick=\"" + OnClickJavaScript(expandImagePath, collapseImagePath) + "\" alt=\"");
            output.Write((Expanded ? collapseToolTip : expandToolTip) + "\" /> ");
            output.Write("<span class=\"" + CssClass + "_Title\" onclick=\"" + OnClickJavaScript(expandImagePath, collapseImagePath) + "\">");
            output.Write(title + "</span>\n");
            output.Write("</div>");
            // This id must match the one passed to ToggleButtonClick in OnClickJavaScript, or the
            // script cannot find the panel.
            output.Write("<div id=\"" + ClientID + "_ContentPanel\" class=\"" + CssClass + "_Content\"");
            // Collapsed content is hidden and also removed from the layout.
            if (!Expanded) output.Write(" style=\"visibility:hidden;display:none;\"");
            output.Write(">\n");
            base.RenderContents(output);
            output.Write("</div>\n");
        }


        /// <summary>Produces the JavaScript used for expand and collapse.</summary>
        /// <param name="expandImagePath">Path to expand image.</param>
        /// <param name="collapseImagePath">Path to collapse image.</param>
        /// <returns><para>The JavaScript used for expand and collapse.</para></returns>
        private string OnClickJavaScript(string expandImagePath, string collapseImagePath) {
            // Both the icon and the title span sit in the title panel, and the icon is written as
            // its first child. So childNodes[0] is the icon, whichever of the two was clicked.
            return "__HLExpandableList.ToggleButtonClick('" + ClientID + "_ContentPanel',this.parentNode.childNodes[0],'" 
                    + HttpUtility.JavaScriptStringEncode(expandImagePath) + "','" + HttpUtility.JavaScriptStringEncode(collapseImagePath) + "','"
                    + HttpUtility.JavaScriptStringEncode(expandToolTip) + "','" + HttpUtility.JavaScriptStringEncode(collapseToolTip) + "');";
        }
    }
}
