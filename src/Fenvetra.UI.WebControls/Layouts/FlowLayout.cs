/*
 * Renders each content control in its own left-floated div, sized by the constraint at the same
 * index, and ends with a clearing div.
 */
namespace Fenvetra.UI.WebControls.Layouts {
    using System;
    using System.Web.UI;

    /// <summary>Arranges the contents in the left-to-right direction.</summary>
    public class FlowLayout : LayoutProvider {
        /// <summary>Initializes a new instance of the <see cref="FlowLayout"/> class.</summary>
        public FlowLayout() {}


        /// <summary>Renders the UI for the layout provider.</summary>
        /// <param name="writer">The markup writer.</param>
        public override void Render(HtmlTextWriter writer) {
            writer.Write("<div>\n");

            for (int i = 0; i < Contents.Count; i++) {
                writer.Write("<div style=\"float:left;");

                // Constraints pair with contents by position. A control past the last constraint
                // gets no width or height; for example, with three contents and one constraint,
                // only the first is sized.
                if (i < Constraints.Count) {
                    if (Constraints[i] is FlowLayoutConstraint) {
                        FlowLayoutConstraint constraint = (FlowLayoutConstraint) Constraints[i];

                        if (constraint.Width != null) 
                                writer.Write("width:" + constraint.Width + ";");
                        if (constraint.Height != null) 
                                writer.Write("height:" + constraint.Height + ";");
                    } else {
                        // A null entry counts as no constraint, while any other constraint type
                        // throws InvalidLayoutConstraintException during rendering.
                        if (Constraints[i] != null)
                                throw new InvalidLayoutConstraintException();
                    }
                }

                writer.Write("\">");
                Contents[i].RenderControl(writer);
                writer.Write("</div>");
            }

            // The clearing div makes the outer div extend below its floated children.
            writer.Write("<div style=\"clear:both;\"></div>\n</div>");
        }
    }
}
