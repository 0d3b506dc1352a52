/*
 * Renders a message as an outer div holding an inner div whose CSS class encodes the message type.
 */
namespace Fenvetra.UI.WebControls
{
	using System;	
	using System.Web.UI;
	using System.Web.UI.WebControls;

	public enum MessageType
	{
		Information,
		Warning,
		Error,
		Question,
		Forbidden,
		Stop
	}

	[ParseChildren(false), PersistChildren(true)]
	public class MessageBox : WebControl
	{
		private string				text		= String.Empty;
		/// <summary>
		/// The type chooses the inner div's class; e.g. with the default CssClass, Error yields
		/// HL_MessageBox_ErrorContent.
		/// </summary>
		private MessageType			msgType		= MessageType.Information;

		#region Initialization

		public MessageBox() : base("div")
		{
			CssClass = "HL_MessageBox";
		}

		#endregion
	
		#region Properties
		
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
		
		public MessageType MessageType
		{
			get
			{
				return msgType;
			}
			set
			{
				msgType = value;
			}
		}

		#endregion

		protected override void RenderChildren(HtmlTextWriter output)
		{
			// The Text value is written before any child controls, and both go inside the inner
			// div, which is closed afterwards.
			output.Write(string.Format(@"<div class=""{0}_{1}Content"">", CssClass, msgType.ToString()));
			output.Write(text);
			base.RenderChildren(output);
			output.Write("</div>");
		}
	}
}
