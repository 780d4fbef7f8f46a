namespace CodeBase.Helper
{
    /// <summary>
    /// Defines an error message.
    /// </summary>
    public class ErrorMessage
    {
        /// <summary>
        /// Gets the complete error message.
        /// </summary>
        public string FullMessage { get; private set; }

        /// <summary>
        /// Gets the summary of the error message.
        /// </summary>
        public string ShortMessage { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ErrorMessage"/> class.
        /// </summary>
        /// <param name="fullMessage">The error message.</param>
        /// <param name="shortMessage">The summary of the error message.</param>
        public ErrorMessage(string fullMessage, string shortMessage)
        {
            // Both texts are stored as given. Null or empty values are kept, and the setters are
            // private, so the message cannot change after it is built.
            FullMessage = fullMessage;
            ShortMessage = shortMessage;
        }
    }

}
