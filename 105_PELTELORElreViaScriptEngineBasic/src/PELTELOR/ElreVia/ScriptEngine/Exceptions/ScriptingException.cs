using System;

namespace PELTELOR.ElreVia.ScriptEngine.Exceptions
{
    /// <summary>
    /// Thrown to a script when a call fails for a reason named by its error code.
    /// </summary>
    public class ScriptingException : Exception
    {
        private ScriptingException(string message, Exception innerException, ScriptingErrorCode errorCode)
            : base(message, innerException)
        {
            ErrorCode = errorCode;
        }

        public ScriptingErrorCode ErrorCode { get; private set; }

        public static void ThrowException(string message, Exception innerException, ScriptingErrorCode errorCode)
        {
            throw new ScriptingException(message, innerException, errorCode);
        }
    }
}
