namespace Fenvetra.UI.WebControls.Layouts {
    using System.Web.UI;

    /// <summary>Serves as a base for layout providers.</summary>
    public abstract class LayoutProvider {
        /// <summary>The controls this render this layout provider.</summary>
        private ControlCollection contents = null;

        /// <summary>The constraints for the <see cref="LayoutProvider"/> readonly.</summary>
        private LayoutConstraintCollection constraints = new LayoutConstraintCollection();


        /// <summary>Initializes a new instance of the <see cref="LayoutProvider"/> class.</summary>
        public LayoutProvider() {}
        

        /// <summary>Gets or sets the contents in the layout provider.</summary>
        /// <value>Gets or sets this layout's controls.</value>
        /// <returns>A <see cref="ControlCollection"/>.</returns>
        public ControlCollection Contents {
            // Null until set; Render reads it, so it must be assigned first. Panel assigns its own
            // Controls before each Render, so the provider sees the live children.
            get { return contents; }
            set { contents = value; }
        }


        /// <summary>Gets the constraints in the layout provider.</summary>
        /// <value>Gets this layout's constraints.</value>
        /// <returns>A <see cref="LayoutConstraintCollection"/>.</returns>
        public LayoutConstraintCollection Constraints {
            // Getter only: the collection is created once per provider and changed in place.
            get { return constraints; }
        }


        /// <summary>Renders the UI for the layout provider.</summary>
        /// <param name="writer">The markup writer.</param>
        public abstract void Render(HtmlTextWriter writer);
    }
}
