/*
 * Renders one menu entry as a span that holds an anchor and, optionally, one nested MenuPanel as
 * its submenu. Parsing keeps only MenuPanel children. Rendering writes the anchor with __HLMenu
 * script handlers, chosen by whether the item is a root and whether it has a submenu, and then
 * renders the first child panel after the anchor. The anchor's class is CssClass with a _Root,
 * _RootLeaf, _Branch or _Leaf suffix, e.g. HL_MenuItem_Branch for a non-root item with a submenu.
 */
namespace Fenvetra.UI.WebControls
{
	using System;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.WebControls;

	[ParseChildren(false), PersistChildren(true)]	
	public sealed class MenuItem : WebControl
	{
		private string	text		= String.Empty;
		private string	url			= String.Empty;
		/// <summary>
		/// Selects the root-level mouse-over and click handlers and the _Root or _RootLeaf classes
		/// instead of the branch and leaf ones.
		/// </summary>
		private bool	rootMenu	= false;

		#region Initialization

		public MenuItem() : base("span")
		{
			CssClass = "HL_MenuItem";
		}

		#endregion
	
		#region Properties
		
		public string NavigateUrl
		{
			get
			{
				return url;
			}
			set
			{
				url = value == null ? String.Empty : value;
			}
		}

		public string Text
		{
			get
			{
				return text;
			}
			set
			{
				text = value == null ? String.Empty : value;
			}
		}
		
		public bool IsRootMenu
		{
			get
			{
				return rootMenu;
			}
			set
			{
				rootMenu = value;
			}
		}

		#endregion

		/// <summary>
		/// Markup children other than MenuPanel, including literal text, are dropped during
		/// parsing.
		/// </summary>
		protected override void AddParsedSubObject(object obj)
		{
			if (obj is MenuPanel)
				Controls.Add((MenuPanel) obj);
		}

		protected override void RenderChildren(HtmlTextWriter output)
		{
			if (HasControls())
			{
				// Remove any rogue controls that have been added.
				for (int i = 0; i < Controls.Count; i++)
				{
 					if (!(Controls[i] is MenuPanel))
						Controls.RemoveAt(i);
				}
			}

			// The anchor is made block-level only when the item's own style already has
			// display:block, which MenuPanel adds to the items it contains.
			output.Write("<a href=\"" + HttpContext.Current.Server.HtmlEncode(url) + "\" onfocus=\"this.blur();\"" + (Style["display"] == "block" ? " style=\"display:block;\"" : ""));

			// Only the first child is treated as the submenu. Its client ID is passed quoted to
			// the script handlers, or the literal null when the item has none.
			string id = Controls.Count > 0 ? "'" + Controls[0].ClientID + "'" : "null";

			if (rootMenu) 
			{
				output.Write(" onmouseover=\"__HLMenu.RootMouseOverEvent(event," + id + ",2);\"");

				if (Controls.Count > 0)
				{
					output.Write(" onclick=\"__HLMenu.RootClickEvent(event," + id + ",2);return false;\"");
					output.Write(" class=\"" + CssClass + "_Root\"");
				}
				else
				{
					output.Write(" class=\"" + CssClass + "_RootLeaf\"");
				}
			}

			// Branch items get both a mouse-over and a click handler; leaf items get only a
			// mouse-over handler, so their links navigate normally.
			if (!rootMenu)
			{
				if (Controls.Count > 0)
				{
					output.Write(" onmouseover=\"__HLMenu.BranchMouseOverEvent(event," + id + ",1);\"");
					output.Write(" onclick=\"__HLMenu.BranchClickEvent(event);return false;\"");
					output.Write(" class=\"" + CssClass + "_Branch\"");
				}
				else
				{
					output.Write(" onmouseover=\"__HLMenu.LeafMouseOverEvent(event);\"");
					output.Write(" class=\"" + CssClass + "_Leaf\"");
				}
			}

			output.Write(">" + text + "</a>");

			// The submenu panel is written after the closing anchor tag, inside the item's span.
			if (Controls.Count > 0)
				Controls[0].RenderControl(output);
		}	
	}
}
