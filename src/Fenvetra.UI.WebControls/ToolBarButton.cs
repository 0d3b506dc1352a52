/*
 * Renders a toolbar button as a div holding one block-level link that combines an optional image
 * with text. TextPosition decides whether the text comes before or after the image, and whether
 * the image is made display:block so the text stacks above or below it rather than beside it.
 * Image and link paths that start with ~/ are resolved against the application path at render
 * time.
 */
namespace Fenvetra.UI.WebControls
{
	using System;	
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.WebControls;

	public enum ButtonTextPosition
	{
		Top, Right, Bottom, Left
	}

	public class ToolBarButton : WebControl
	{
		private string				image		= null;
		private string				text		= String.Empty;
		private string				url			= String.Empty;

		private ButtonTextPosition	textPosition= ButtonTextPosition.Bottom;

		public ToolBarButton() : base("div")
		{
			CssClass = "HL_ToolBarButton";
		}

		public virtual string NavigateUrl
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

		public virtual string Text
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

		public virtual string ImageUrl
		{
			get
			{
				return image;
			}
			set
			{
				// Blank or whitespace-only image URLs are stored as null, which suppresses the img
				// element.
				image = value != null && value.Trim() == String.Empty ? null : value; 
			}
		}

		public virtual ButtonTextPosition TextPosition
		{
			get
			{
				return textPosition;
			}
			set
			{
				textPosition = value;
			}
		}

		protected override void RenderContents(HtmlTextWriter output)
		{
			string appPath = HttpContext.Current.Request.ApplicationPath;
			// A root application maps to an empty prefix, so ~/x becomes /x rather than //x; under
			// /app it becomes /app/x.
			if (appPath == "/") appPath = "";

			// The resolved paths overwrite the fields, so later reads of ImageUrl and NavigateUrl
			// return the expanded form.
			if (image != null && image.StartsWith("~/"))
				image = appPath + image.Substring(1, image.Length - 1);

			if (url.StartsWith("~/"))
				url = appPath + url.Substring(1, url.Length - 1);

			output.Write(@"<a href=""" + HttpContext.Current.Server.HtmlEncode(url) + @""" style=""display:block;"" onfocus=""this.blur();"">");

			// Top and Left write the text before the image; Right and Bottom write it after, so
			// exactly one of the two text writes runs.
			if (textPosition == ButtonTextPosition.Top || textPosition == ButtonTextPosition.Left)
			{
				output.Write(text);
			}

			if (image != null)
			{
				output.Write(@"<img src=""" + HttpContext.Current.Server.HtmlEncode(image) + @""" alt="""" ");

				if (textPosition == ButtonTextPosition.Top || textPosition == ButtonTextPosition.Bottom)
				{
					output.Write(@"style=""display:block;"" ");
				}

				output.Write(@"/>");
			}

			if (textPosition == ButtonTextPosition.Right || textPosition == ButtonTextPosition.Bottom)
			{
				output.Write(text);
			}

			output.Write("</a>");
		}
	}
}
