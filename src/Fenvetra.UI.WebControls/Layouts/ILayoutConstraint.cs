namespace Fenvetra.UI.WebControls.Layouts {
    /// <summary><para>Marks a constraint that a <see cref="LayoutProvider"/> applies to its contents.</para></summary>
    public interface ILayoutConstraint {}
}
