using System.Web.UI;

namespace Fenvetra.UI.WebControls {
    /// <summary>A panel container extension that extends design guideline constructs using css styles.</summary>
    public class DesignPanel: Panel {
        /// <summary><para>Holds the layers that compose the header.</para></summary>
        private Panel[] headerLayers = new Panel[4];

        /// <summary><para>Holds the layers that compose the footer.</para></summary>
        private Panel[] footerLayers = new Panel[4];


        /// <summary><para>Initializes a new instance of the <see cref="DesignPanel"/> class.</para></summary>
        public DesignPanel() {
            CssClass = "HL_DesignPanel";

            // Built from last to first so each layer can take the already created next one: layer
            // 0 holds 1, 1 holds 2, 2 holds 3.
            for (int i = headerLayers.Length - 1; i >= 0; i--) {
                headerLayers[i] = new Panel();
                if (i < headerLayers.Length - 1)	headerLayers[i].Controls.Add(headerLayers[i + 1]);
            }

            for (int i = footerLayers.Length - 1; i >= 0; i--) {
                footerLayers[i] = new Panel();
                if (i < footerLayers.Length - 1)	footerLayers[i].Controls.Add(footerLayers[i + 1]);
            }
        }


        /// <summary>Returns a reference to the collection of child controls in the header.</summary>
        /// <value>An <see cref="ControlCollection"/> of all child controls in the header.</value>
        public virtual ControlCollection HeaderControls {
            // Index 3 is the innermost header layer, so header content sits inside all four divs.
            get { return headerLayers[3].Controls; }
        }


        /// <summary>Returns a reference to the collection of child controls in the footer.</summary>
        /// <value>An <see cref="ControlCollection"/> of all child controls in the footer.</value>
        public virtual ControlCollection FooterControls {
            get { return footerLayers[3].Controls; }
        }


        /// <summary>Renders the content of the control to the specified writer.</summary>
        /// <param name="output">The output stream that contains the HTML content.</param>
        protected override void RenderContents(HtmlTextWriter output) {
            // Classes come from the current CssClass at render time, so a CssClass set after
            // construction still applies: "HL_DesignPanel" gives "HL_DesignPanel_HeaderLayer1" to
            // "HL_DesignPanel_HeaderLayer4".
            for (int i = 0; i < headerLayers.Length; i++) {
                headerLayers[i].CssClass = CssClass + "_HeaderLayer" + (i + 1);
            }

            for (int i = 0; i < footerLayers.Length; i++) {
                footerLayers[i].CssClass = CssClass + "_FooterLayer" + (i + 1);
            }

            headerLayers[0].RenderControl(output);
            output.Write("\n<div class=\"" + CssClass + "_BodyLayer1\">\n<div class=\"" + CssClass + "_BodyLayer2\">\n");
            output.Write("<div class=\"" + CssClass + "_BodyLayer3\">\n<div class=\"" + CssClass + "_BodyLayer4\">");
            base.RenderContents(output);
            // Closes the four body divs opened above; the two counts must stay equal.
            output.Write("</div>\n</div>\n</div>\n</div>\n");
            footerLayers[0].RenderControl(output);
        }
    }
}
