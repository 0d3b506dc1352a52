namespace Fenvetra.UI.WebControls.Layouts {
    using System;

    /// <summary><para>Represents a exception that is thrown when a layout constraint is not valid .</para></summary>
    public class InvalidLayoutConstraintException : Exception {
        /// <summary>Initializes a new instance of the <see cref="InvalidLayoutConstraintException"/> class.</summary>
        public InvalidLayoutConstraintException() 
                : base("The layout constraint is invalid for this layout provider.") { }


        /// <summary>Initializes a new instance of the <see cref="InvalidLayoutConstraintException"/> class.</summary>
        /// <param name="message">The message that identifies what caused the exception.</param>
        public InvalidLayoutConstraintException(string message) 
                : base(message) { }


        /// <summary>Initializes a new instance of the <see cref="InvalidLayoutConstraintException"/> class.</summary>
        /// <param name="message">The message that identifies what caused the exception.</param>
        /// <param name="innerException">The exception that caused this exception to occur.</param>
        public InvalidLayoutConstraintException(string message, Exception innerException) 
                : base(message, innerException) { }
    }
}
