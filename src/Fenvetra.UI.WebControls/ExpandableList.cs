using System.Web.UI;
using System.Web.UI.WebControls;

namespace Fenvetra.UI.WebControls {
    /// <summary>List container for <see cref="ExpandableListItem">Expandable List Items</see>.</summary>
    [ParseChildren(false), PersistChildren(true)]
    public class ExpandableList: WebControl {
        /// <summary>Initializes a new instance of the <see cref="ExpandableList"/> class.</summary>
        public ExpandableList()
                : base("div") {
            CssClass = "HL_ExpandableList";
        }


        /// <summary><para>Expands all direct child <see cref="ExpandableListItem">Expandable List Items</see>.</para></summary>
        public virtual void ExpandAll() {
            for (int i = 0; i < Controls.Count; i++) {
                // Only direct children change; items nested deeper keep their state.
                if (Controls[i] is ExpandableListItem) ((ExpandableListItem) Controls[i]).Expanded = true;
            }
        }


        /// <summary><para>Collapses all direct child <see cref="ExpandableListItem">Expandable List Items</see>.</para></summary>
        public virtual void CollapseAll() {
            for (int i = 0; i < Controls.Count; i++) {
                if (Controls[i] is ExpandableListItem) ((ExpandableListItem) Controls[i]).Expanded = false;
            }
        }


        /// <summary>Notifies server controls that use composite parsing that text content or a nested server control exists within an object qualified for persistence.</summary>
        /// <param name="obj">Whatever object got parsed as a child.</param>
        /// <remarks>Literal text content is only provided to this method if literal text is not set for the <see cref="System.Web.UI.PersistChildrenAttribute"/> attribute.</remarks>
        protected override void AddParsedSubObject(object obj) {
            // Anything else, literal text and whitespace included, is dropped during parsing.
            if (obj is ExpandableListItem) Controls.Add((ExpandableListItem) obj);
        }


        /// <summary>Renders the content of the control to the specified writer.</summary>
        /// <param name="output">The output stream that contains the HTML content.</param>
        protected override void RenderContents(HtmlTextWriter output) {
            // Walks backwards so RemoveAt does not shift the controls still to be checked. Removal
            // is permanent: non-item controls added at runtime are gone after the first render.
            for (int i = Controls.Count - 1; i >= 0; i--) {
                if (!(Controls[i] is ExpandableListItem)) Controls.RemoveAt(i);
            }

            base.RenderContents(output);
        }
    }
}
