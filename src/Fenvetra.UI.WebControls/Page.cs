/*
 * Page base class that post-processes its rendered HTML to move the view-state hidden field.
 */
namespace Fenvetra.UI.WebControls
{
	using System;
	using System.Web;
	using System.IO;
	using System.Web.UI;

	public class Page : System.Web.UI.Page
	{
		private bool	displayViewState	= true;

		public bool DisplayViewState
		{
			get
			{
				return displayViewState;
			}
			set
			{
				displayViewState = value;
			}
		}

		protected override void Render(HtmlTextWriter writer)
		{
			StringWriter sw = new StringWriter();
			HtmlTextWriter htw = new HtmlTextWriter(sw);
			base.Render(htw);
			string html = sw.ToString();
			// The page is first rendered into a string so that the __VIEWSTATE input can be cut
			// out and then put back just before </form>, or dropped when DisplayViewState is
			// false.
			int index = html.IndexOf(@"<input type=""hidden"" name=""__VIEWSTATE""");
	
			if (index >= 0) 
			{
				int end = html.IndexOf("/>", index) + 2;
				string viewState = html.Substring(index, end - index);
				html = html.Remove(index, end - index);
	
				if (displayViewState)
				{
					int i = html.IndexOf("</form>");
	
					// If the HTML has no </form>, the view-state field is removed and not put
					// back.
					if (i >= 0)
						html = html.Insert(i, viewState);
				}
			}
	
			writer.Write(html);
		}
	}
}
