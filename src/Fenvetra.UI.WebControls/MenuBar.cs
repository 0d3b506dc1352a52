using System.Web.UI;
using System.Web.UI.WebControls;

namespace Fenvetra.UI.WebControls {
    /// <summary>Container composed of child MenuItems.</summary>
    [ParseChildren(false), PersistChildren(true)]
    public class MenuBar: WebControl {
        MenuBarOrientation orientation = MenuBarOrientation.Horizontal;


        /// <summary>Initializes a new instance of the <see cref="MenuBar"/> class.</summary>
        public MenuBar()
                : base("div") {
            CssClass = "HL_MenuBar";
        }


        /// <summary>Gets or set the direction for the child MenuItem controls should flow.</summary>
        public virtual MenuBarOrientation Orientation {
            get { return orientation; }
            set { orientation = value; }
        }


        /// <summary>Notifies server controls that use composite parsing that text content or a nested server control exists within an object qualified for persistence.</summary>
        /// <param name="obj">Whatever object got parsed as a child.</param>
        /// <remarks>Literal text content is only provided to this method if literal text is not set for the <see cref="System.Web.UI.PersistChildrenAttribute"/> attribute.</remarks>
        protected override void AddParsedSubObject(object obj) {
            // Only MenuItem children are kept; literal text and other controls are dropped while
            // parsing.
            if (obj is MenuItem) Controls.Add((MenuItem) obj);
        }


        /// <summary>Renders the content of the control to the specified writer.</summary>
        /// <param name="output">The output stream that contains the HTML content.</param>
        protected override void RenderChildren(HtmlTextWriter output) {
            // No children renders nothing, not even the clearing div.
            if (HasControls()) {
                for (int i = 0; i < Controls.Count; i++) {
                    if (Controls[i] is MenuItem) {
                        // Both settings are applied on every render, so items added at runtime get
                        // them too.
                        if (orientation == MenuBarOrientation.Vertical) ((MenuItem) Controls[i]).Style.Add("display", "block");
                        ((MenuItem) Controls[i]).IsRootMenu = true;
                        Controls[i].RenderControl(output);
                    }
                }

                // Any orientation other than Vertical gets the clear:both div, so content after
                // the bar starts below the items.
                if (orientation != MenuBarOrientation.Vertical) output.Write("<div style=\"clear:both;\"></div>");
            }
        }
    }
}
