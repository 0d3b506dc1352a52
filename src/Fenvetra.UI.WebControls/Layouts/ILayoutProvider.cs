/*
 * Contract for a layout that holds a collection of controls, exposes its layout constraints and
 * renders itself to an HTML writer.
 */
namespace Fenvetra.UI.WebControls.Layouts
{
	using System.Web.UI;

	public interface ILayoutProvider
	{
		ControlCollection Contents
		{
			get;
			set;
		}
		
		LayoutConstraintCollection Constraints
		{
			get;
		}

		void Render(HtmlTextWriter writer);
	}
}
