/*
 * Direction in which a menu bar lays out its items.
 */
namespace Fenvetra.UI.WebControls
{
	public enum MenuBarOrientation
	{
		Horizontal,
		Vertical
	}
}
