using System;

namespace PELTELOR.ElreVia.ScriptEngine.Exceptions
{
    /// <summary>
    /// Thrown to a script when a prompt shown during its run has neither a predefined answer nor may be
    /// forwarded to the user.
    /// </summary>
    public class ScriptingMissingPromptHandlingException : Exception
    {
        private ScriptingMissingPromptHandlingException(string message, Exception innerException, string stMessageKey)
            : base(message, innerException)
        {
            MessageKey = stMessageKey;
        }

        public ScriptingErrorCode ErrorCode
        {
            get { return ScriptingErrorCode.MissingPromptHandlingForMultiSelect; }
        }

        /// <summary>
        /// The message key of the prompt that has no answer.
        /// </summary>
        public string MessageKey { get; private set; }

        public static ScriptingMissingPromptHandlingException CreateException(string message, Exception innerException, string stMessageKey)
        {
            return new ScriptingMissingPromptHandlingException(message, innerException, stMessageKey);
        }
    }
}
