namespace Fenvetra.Configuration {
    using System;

    /// <summary><para>Represents a exception that is thrown when a setting file could not be retrived from the server.</para></summary>
    public class LoadSettingFileFailException : Exception {
        /// <summary>Initializes a new instance of the <see cref="LoadSettingFileFailException"/> class.</summary>
        public LoadSettingFileFailException() 
                : base("Unable to load setting file.") { }


        /// <summary>Initializes a new instance of the <see cref="LoadSettingFileFailException"/> class.</summary>
        /// <param name="message">The message that identifies what caused the exception.</param>
        public LoadSettingFileFailException(string message) 
                : base(message) { }


        /// <summary>Initializes a new instance of the <see cref="LoadSettingFileFailException"/> class.</summary>
        /// <param name="message">The message that identifies what caused the exception.</param>
        /// <param name="innerException">The exception that caused this exception to occur.</param>
        public LoadSettingFileFailException(string message, Exception innerException) 
                : base(message, innerException) { }
    }
}
