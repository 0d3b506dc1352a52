namespace Fenvetra.Configuration {
    using System;

    /// <summary><para>Represents a exception that is thrown when nodes could not be selected from a setting file.</para></summary>
    public class LoadSettingNodesFailException : Exception {
        /// <summary>Initializes a new instance of the <see cref="LoadSettingNodesFailException"/> class.</summary>
        public LoadSettingNodesFailException() 
                : base("Unable to load setting nodes.") { }


        /// <summary>Initializes a new instance of the <see cref="LoadSettingNodesFailException"/> class.</summary>
        /// <param name="message">The message that identifies what caused the exception.</param>
        public LoadSettingNodesFailException(string message) 
                : base(message) { }


        /// <summary>Initializes a new instance of the <see cref="LoadSettingNodesFailException"/> class.</summary>
        /// <param name="message">The message that identifies what caused the exception.</param>
        /// <param name="innerException">The exception that caused this exception to occur.</param>
        public LoadSettingNodesFailException(string message, Exception innerException) 
                : base(message, innerException) { }
    }
}
