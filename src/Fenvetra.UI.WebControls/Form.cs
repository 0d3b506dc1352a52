using System.Web.UI;

namespace Fenvetra.UI.WebControls {
    /// <summary>A drop-in replacement for asp.net's HtmlForm control which renders a valid xhtml compliant form.</summary>
    public class Form: System.Web.UI.HtmlControls.HtmlForm {
        /// <summary>Initializes a new instance of the <see cref="Form"/> class.</summary>
        public Form() {}


        /// <summary>Produces the html for the html form tags attributes also allowing user set attributes to overwrite defaults.</summary>
        /// <param name="output">The output stream that contains the HTML content.</param>
        protected override void RenderAttributes(HtmlTextWriter output) {
            output.WriteAttribute("id", ClientID);

            // Defaults only when absent; the loop then writes user attributes, so a user value
            // replaces the default rather than repeating it.
            if (Attributes["method"] == null) output.WriteAttribute("method", Method);
            // HTML-encoded so an & in the query string stays valid inside the attribute.
            if (Attributes["action"] == null) output.WriteAttribute("action", Context.Server.HtmlEncode(Context.Request.RawUrl));
            
            if (Attributes.Count > 0) {
                foreach (string key in Attributes.Keys) {
                    output.WriteAttribute(key, Attributes[key]);
                }
            }
        }


        /// <summary>Produces the children html wrapped in a div overriding the default html form implmentation that doesn't allow a div.</summary>
        /// <param name="output">The output stream that contains the HTML content.</param>
        protected override void RenderChildren(HtmlTextWriter output) {
            // Children, hidden fields included, go inside a div, since XHTML Strict allows no
            // inline content directly in a form.
            output.Write("\n<div>\n");
            base.RenderChildren(output);
            output.Write("\n</div>\n");
        }
    }
}
