namespace Fenvetra.UI.WebControls.Layouts {
    /// <summary><para>The constraint in a <see cref="FlowLayout"/> layout.</para></summary>
    public class FlowLayoutConstraint : ILayoutConstraint {
        /// <summary><para>Holds the <see cref="Width"/> for control.</para></summary>
        private string width = null;

        /// <summary><para>Holds the <see cref="Height"/> for control.</para></summary>
        private string height = null;


        /// <summary><para>Initializes a new instance of the <see cref="FlowLayoutConstraint"/> class.</para></summary>
        public FlowLayoutConstraint() {}


        /// <summary><para>Initializes a new instance of the <see cref="FlowLayoutConstraint"/> class.</para></summary>
        /// <param name="width">the width of the content area</param>
        /// <param name="height">the height of the content area</param>
        public FlowLayoutConstraint(string width, string height) {
            // Values are stored as given. Unlike the setters, an empty string is kept here rather
            // than turned into null.
            this.width = width;
            this.height = height;
        }


        /// <summary><para>Gets or sets the width of the content area.</para></summary>
        public string Width {
            get { return width; }
            // Null means no width is set, and an empty string is treated the same. Whitespace is
            // not trimmed.
            set { width = (value == null || value.Length == 0) ? null : value; }
        }


        /// <summary><para>Gets or sets the height of the content area.</para></summary>
        public string Height {
            get { return height; }
            set { height = (value == null || value.Length == 0) ? null : value; }
        }
    }
}
