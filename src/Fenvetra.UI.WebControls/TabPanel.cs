/*
 * Renders a tabbed container. It writes a bar of tab buttons built from the titles of its
 * TabPanelSection children, followed by each section wrapped in a container div whose id is the
 * section's client ID plus _Container. Only the section at SelectedIndex is shown; the others get
 * inline hidden styles. Each button's onclick calls __HLTabPanel.TabButtonClick with its own
 * container id first, followed by the ids of all other sections.
 */
namespace Fenvetra.UI.WebControls
{	
	using System;
	using System.Collections;
	using System.Web.UI;
	using System.Web.UI.WebControls;

	[ParseChildren(false), PersistChildren(true)]
	public class TabPanel : WebControl
	{
		private	int selected	= 0;	

		#region Initialization

		public TabPanel() : base("div")
		{
			CssClass = "HL_TabPanel";
		}

		#endregion
	
		#region Properties

		public virtual int SelectedIndex
		{
			get
			{
				return selected;
			}
			set
			{
				selected = value;
			}
		}

		#endregion

		/// <summary>
		/// Only TabPanelSection children are kept; any other parsed markup is discarded.
		/// </summary>
		protected override void AddParsedSubObject(object obj)
		{
			if (obj is TabPanelSection)
				Controls.Add((TabPanelSection) obj);
		}

		protected override void RenderChildren(HtmlTextWriter output)
		{
			ArrayList titleArray	= new ArrayList();		
			ArrayList idArray		= new ArrayList();

			// An index past the last section falls back to the first tab. A negative index is left
			// unchanged, so no button is marked Selected and every section is hidden.
			if (selected > Controls.Count - 1)
				selected = 0;

			if (HasControls())
			{
				for (int i = 0; i < Controls.Count; i++)
				{
					if (Controls[i] is TabPanelSection)
					{
						TabPanelSection tabPanelSection = (TabPanelSection) Controls[i];

						// A section whose Title was never set stops rendering with
						// TabTitleMissingException; the Title setter itself rejects null and empty
						// values.
						if (tabPanelSection.Title == null)
							throw new TabTitleMissingException();

						titleArray.Add(tabPanelSection.Title);
						idArray.Add(tabPanelSection.ClientID + "_Container");
					}
				}

				string[] idMap = (string[]) idArray.ToArray(typeof(System.String));

				output.Write(@"<div class=""" + CssClass + @"_TabBar"">");

				for (int i = 0; i < titleArray.Count; i++)
				{
					// The button class ends in Selected or Unselected; e.g. with the default
					// CssClass, this gives HL_TabPanel_TabButtonSelected.
					output.Write(String.Format(@"<a href=""javascript:;"" class=""" + CssClass + @"_TabButton{0}"" onclick=""{1}"" onfocus=""this.blur();"">{2}</a>", 
						i == selected ? "Selected" : "Unselected",
						OnClickJavaScript(idMap, i),
						titleArray[i]));
				}
	
				output.Write("</div>");

				int count = 0;
	
				for (int i = 0; i < Controls.Count; i++)
				{
					if (Controls[i] is TabPanelSection)
					{
						output.Write(@"<div id=""" + Controls[i].ClientID + "_Container\"");
	
						// count numbers sections only, so it matches the button indices built
						// above.
						if (count != selected)
							output.Write(" style=\"visibility:hidden;display:none;\"");
	
						output.Write(">");
						Controls[i].RenderControl(output);
						output.Write("</div>");
	
						count += 1;
					}
				}
			}
		}

		/// <summary>
		/// For example, with ids A, B, C and index 1, it returns
		/// __HLTabPanel.TabButtonClick(this,'B','A','C'); with a single tab, no further arguments
		/// follow.
		/// </summary>
		private string OnClickJavaScript(string[] idArray, int index)
		{
			string controls = "";

			for (int i = 0; i < idArray.Length ; i++)
			{
				if (i == index)
					continue;

				controls += "'" + idArray[i] + "',";
			}

			// Drops the trailing comma left by the loop.
			if (controls.Length > 1)
				controls = controls.Substring(0, controls.Length - 1);

			return "__HLTabPanel.TabButtonClick(this,'" + idArray[index] + "'" + ((controls.Length > 0) ? "," + controls : "") + ");";
		}		
	}
}
