/*
 * Renders a toolbar div that keeps only ToolBarButton children. In horizontal mode, each button is
 * wrapped in a left-floated div, and a clearing div follows them so the toolbar encloses its
 * floated buttons. In vertical mode, the buttons are rendered one after another without wrappers.
 */
namespace Fenvetra.UI.WebControls
{
	using System.Web.UI;
	using System.Web.UI.WebControls;

	public enum ToolBarOrientation
	{
		Horizontal, 
		Vertical
	}

	[ParseChildren(false), PersistChildren(true)]
	public class ToolBar : WebControl
	{
		private ToolBarOrientation	orientation	= ToolBarOrientation.Horizontal;

		public ToolBar() : base("div")
		{
			CssClass = "HL_ToolBar";
		}

		public virtual ToolBarOrientation Orientation
		{
			get
			{
				return orientation;
			}
			set
			{
				orientation = value;
			}
		}

		/// <summary>
		/// Any other parsed markup, including literal text, is discarded.
		/// </summary>
		protected override void AddParsedSubObject(object obj)
		{
			if (obj is ToolBarButton)
				Controls.Add((ToolBarButton) obj);
		}

		protected override void RenderChildren(HtmlTextWriter output)
		{
			if (HasControls())
			{
				for (int i = 0; i < Controls.Count; i++)
				{
					if (Controls[i] is ToolBarButton)
					{
						if (orientation != ToolBarOrientation.Vertical)
							output.Write(@"<div style=""float:left;"">");

						Controls[i].RenderControl(output);

						if (orientation != ToolBarOrientation.Vertical)
							output.Write("</div>");
					}
				}

				// The clearing div is written only after at least one child exists, because the
				// whole block depends on HasControls.
				if (orientation != ToolBarOrientation.Vertical)
					output.Write(@"<div style=""clear:both;""></div>");
			}
		}
	}
}
