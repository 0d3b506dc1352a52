/*
 * A DesignPanel used as one tab of a TabPanel, carrying the title shown on its button; null titles
 * are rejected with ArgumentNullException and empty ones with ArgumentOutOfRangeException.
 */
namespace Fenvetra.UI.WebControls
{
	using System;
	using System.Web.UI;
	using System.Web.UI.WebControls;

	[ParseChildren(false), PersistChildren(true)]
	public class TabPanelSection : DesignPanel
	{
		private string title = null;

		public TabPanelSection()
		{
			CssClass = "HL_TabPanelSection";
		}

		public string Title
		{
			get
			{
				return title;
			}
			set
			{
				if (value == null)
					throw new ArgumentNullException();

				if (value == String.Empty)
					throw new ArgumentOutOfRangeException();

				title = value;
			}
		}
	}
}
