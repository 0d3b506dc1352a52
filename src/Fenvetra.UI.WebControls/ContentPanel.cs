using System.Web.UI;
using System.Web.UI.WebControls;

namespace Fenvetra.UI.WebControls {
    /// <summary>An extension of <see cref="DesignPanel"/> that includes the capability of displaying a title.</summary>
    public class ContentPanel: DesignPanel {
        string title = "";


        /// <summary>Initializes a new instance of the <see cref="ContentPanel"/> class.</summary>
        public ContentPanel() {
            CssClass = "HL_ContentPanel";
        }


        /// <summary>Gets or sets the text that is display as the title of the tab group.</summary>
        /// <value>The text to display on the group tab.</value>
        /// <returns>The title.</returns>
        public virtual string Title {
            get { return title; }
            // Null becomes "", so the title is never null and an empty title renders no label.
            set { title = (value == null) ? "" : value; }
        }


        /// <summary>Renders the content of the control to the specified writer.</summary>
        /// <param name="output">The output stream that contains the HTML content.</param>
        protected override void RenderContents(HtmlTextWriter output) {
            if (title != null && title.Length > 0) {
                Label titleLabel = new Label();

                titleLabel.Text = title;
                // Added before base rendering so the label lands in the innermost header layer,
                // e.g. class "HL_ContentPanel_HeaderLayer4".
                HeaderControls.Add(titleLabel);
            }

            base.RenderContents(output);
        }
    }
}
