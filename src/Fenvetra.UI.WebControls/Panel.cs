using System.Web.UI;
using System.Web.UI.WebControls;
using Fenvetra.UI.WebControls.Layouts;

namespace Fenvetra.UI.WebControls {
    /// <summary>Panel is a container that enable the parent container to manually arrange the content placed in the child container.</summary>
    /// <remarks>Panel defines a div html tag to be rendered as its containter so that the sub-elements could be arranged using absolute or relative positions or by using float left and clear to determine when to wrap elements.</remarks>
    [ParseChildren(false), PersistChildren(true)]
    public class Panel: WebControl {
        /// <summary><para>Holds the layout provider for how the panel is to render child content.</para></summary>
        private LayoutProvider layout = null;

        /// <summary><para>Initializes a new instance of the <see cref="Panel"/> class.</para></summary>
        public Panel(): base("div") {}


        /// <summary><para>Gets or sets the provider that tells panel how child content should be rendered.</para></summary>
        /// <value>A <see cref="LayoutProvider"/> object representing a layout type to implement.</value>
        public LayoutProvider Layout {
            get { return layout; }
            set { layout = value; }
        }


        /// <summary>Renders the content of the control to the specified writer.</summary>
        /// <param name="output">The output stream that contains the HTML content.</param>
        protected override void RenderChildren(HtmlTextWriter output) {
            // With no children neither path runs, so a layout's own wrapper markup is not written.
            if (HasControls()) {
                if (layout == null) {
                    // Without a layout, children render in collection order with no wrapper.
                    for (int i = 0; i < Controls.Count; i++) {
                        Controls[i].RenderControl(output);
                    }
                } else {
                    // Handed over before every render so the layout always sees the current
                    // children; a provider shared by two panels holds whichever panel rendered
                    // last.
                    layout.Contents = Controls;
                    layout.Render(output);
                }
            }
        }
    }
}
