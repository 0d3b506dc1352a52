/*
 * Renders a page-number bar of links to the current request's file path. Each link carries the
 * given query string, the page variable and an optional bookmark fragment. PageCount comes from
 * TotalItems and PageSize. A window of up to nine page numbers around CurrentPage is shifted to
 * stay within 1..PageCount, and first-page and last-page image links are added when the window
 * does not reach those ends.
 */
namespace Fenvetra.UI.WebControls
{
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.WebControls;

	public class PagingPanel : WebControl
	{
		private int			currentPage	= 0;
		private int			totalItems	= 0;
		/// <summary>
		/// The PageSize setter raises values below 1 to 1, so PageCount never divides by zero.
		/// </summary>
		private int			pageSize	= 1;
		private string		queryString	= null;
		private string		bookMark	= null;
		/// <summary>
		/// Name of the query-string parameter that carries the page number, e.g. p=3.
		/// </summary>
		private string		pageVariable= "p";
		private string		label		= null;

		#region Initialization

		public PagingPanel() : base("div")
		{
			CssClass = "HL_PagingPanel";
		}

		#endregion

		#region Properties

		public string Label
		{
			get
			{
				return label;
			}
			set
			{
				label = value;
			}
		}

		public int TotalItems
		{
			get
			{
				return totalItems;
			}
			set
			{
				totalItems = value;
			}
		}

		public int PageSize
		{
			get
			{
				return pageSize;
			}
			set
			{
				pageSize = value > 1 ? value : 1;
			}
		}

		public int CurrentPage
		{
			get
			{
				return currentPage;
			}
			set
			{
				currentPage = value;
			}
		}
	
		public string QueryString
		{
			get
			{
				return queryString;
			}
			set
			{
				queryString = value;
			}
		}

		public string BookMark
		{
			get
			{
				return bookMark;
			}
			set
			{
				bookMark = value;
			}
		}

		public string PageVariable
		{
			get
			{
				return pageVariable;
			}
			set
			{
				pageVariable = value;
			}
		}

		public int PageCount
		{
			get
			{
				// Ceiling of totalItems / pageSize, and at least 1. For example, 25 items at 10
				// per page gives 2, then 2*10 < 25 adds one to make 3; 0 items gives 1.
				int pageCount = totalItems > pageSize ? totalItems / pageSize : 1;

				if ((pageCount * pageSize) < totalItems)
					pageCount += 1;

				return pageCount;
			}
		}

		#endregion

		protected override void RenderChildren(HtmlTextWriter output)
		{
			string filePath = HttpContext.Current.Server.HtmlEncode(HttpContext.Current.Request.FilePath);

			int pageCount			= PageCount;
			// The window spans four pages on each side of the current page. For example, page 2 of
			// 20 gives -2..6, which is shifted below to 1..9.
			int displayStartPage	= (currentPage - 4);
			int displayEndPage		= (currentPage + 4);

			// Values below 1 are shown as page 1. The window for such values still shifts to start
			// at 1, the same as for page 1.
			if (currentPage < 1)
			{
				currentPage			= 1;
			}

			if (pageCount > 1)
			{
				output.Write(label + " ");

				if (displayStartPage < 1)
				{
					displayEndPage		+= 1 - displayStartPage;
					displayStartPage	= 1;

					if (displayEndPage > pageCount)
						displayEndPage = pageCount;
				}

				// For example, page 19 of 20 gives 15..23, which is shifted to 12..20. With fewer
				// than nine pages, the start is clamped to 1 and every page is listed.
				if (displayEndPage > pageCount)
				{
					displayStartPage	-= displayEndPage - pageCount;
					displayEndPage		= pageCount;

					if (displayStartPage < 1)
						displayStartPage = 1;
				}

				if (displayStartPage != 1)
				{
					// The query string is HTML-encoded, and it is joined to the page variable with
					// an encoded ampersand only when it is non-empty; the same pattern repeats for
					// every link.
					output.Write(@"<a href=""" + filePath + "?" + HttpContext.Current.Server.HtmlEncode(queryString));

					if (queryString != null && queryString.Length > 0)
						output.Write("&amp;");

					output.Write(pageVariable + "=1" + (bookMark == null? "" : "#" + bookMark)+"\">");
					output.Write(@"<img src=""App_Themes/Default/Images/HL_PagingPanel_FirstPage.gif"" title=""First Page"" /></a>" + "\n");
				}

				for (int i = displayStartPage; i <= displayEndPage; i++)
				{
					if (i == currentPage)
					{
						// The current page is shown in bold and has no link.
						output.Write(@"<span style=""font-weight: bold;"">" + i + @"</span>" + "\n");
					}
					else
					{
						output.Write(@"<a href=""" + filePath + "?" + HttpContext.Current.Server.HtmlEncode(queryString));
	
						if (queryString != null && queryString.Length > 0)
							output.Write("&amp;");

						output.Write(pageVariable + "=" + i + (bookMark == null? "" : "#" + bookMark)+@""">");

						output.Write(i + "</a>" + "\n");
					}
				}
				// The last-page link points at PageCount itself and appears only when the window
				// stops short of it.
				if (displayEndPage != pageCount)
				{
					output.Write(@"<a href=""" + filePath  + "?" + HttpContext.Current.Server.HtmlEncode(queryString));

					if (queryString != null && queryString.Length > 0)
						output.Write("&amp;");

					output.Write(pageVariable + "=" + pageCount + (bookMark == null? "" : "#" + bookMark) + @""">");
					output.Write(@"<img src=""App_Themes/Default/Images/HL_PagingPanel_LastPage.gif"" title=""Last Page"" /></a>" + "\n");
				}		
			}
			else
			{
				// With a single page, only the label and a bold 1 are written, with no links.
				output.Write(label + @" <span style=""font-weight: bold;"">1</span>");
			}	
		}
	}
}
