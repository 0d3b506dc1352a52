/*
 * Renders a submenu as a div that starts hidden and absolutely positioned unless those styles are
 * already set. MenuItem children are given display:block so they stack vertically and render
 * block-level anchors.
 */
namespace Fenvetra.UI.WebControls
{
	using System.Web.UI;
	using System.Web.UI.WebControls;

	[ParseChildren(false), PersistChildren(true)]
	public class MenuPanel : WebControl
	{
		public MenuPanel() : base("div")
		{
			CssClass = "HL_MenuPanel";
		}

		protected override void AddParsedSubObject(object obj)
		{
			if (obj is MenuItem)
			{
				((MenuItem) obj).Style.Add("display", "block");	
				Controls.Add((MenuItem) obj);
			}
			else
			{
				Controls.Add((Control) obj);
			}
		}

		protected override void Render(HtmlTextWriter output)
		{
			// Each default applies only when that style is unset or empty, so explicit values in
			// markup take precedence.
			if (Style["display"] == null || Style["display"] == "")
				Style.Add("display", "none");

			if (Style["visibility"] == null || Style["visibility"] == "")
				Style.Add("visibility", "hidden");

			if (Style["position"] == null || Style["position"] == "")
				Style.Add("position", "absolute");

			base.Render(output);
		}
	}
}
