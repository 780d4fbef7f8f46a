/*
 * Holds one notification from a script run. Message, severity, source span, error code, executor
 * and path are fixed at construction and only read afterwards. A null message is stored as an
 * empty string, and the start line and column come from the span's start.
 */
using System;
using PELTELOR.ElreVia.Core.Messages;
using Microsoft.Scripting;
using Severity = PELTELOR.ElreVia.Core.Messages.Severity;

namespace PELTELOR.ElreVia.ScriptEngine
{
    internal class ScriptNotificationEventArgsImpl : ScriptNotificationEventArgs
    {
        private readonly string _stMessage;
        private readonly Severity _severity;
        /// <summary>
        /// Only the start of the span is exposed, through StartLine and StartColumn; its end is not
        /// used.
        /// </summary>
        private readonly SourceSpan _span;
        private readonly int _errorCode;
        private readonly IScriptExecutor2 _executor;
        private readonly string _path;

        public ScriptNotificationEventArgsImpl(string stMessage, Severity severity, SourceSpan span, int errorCode,
            IScriptExecutor2 executor, string path)
        {
            // The executor is required; a null path is accepted and returned unchanged by Path.
            if (executor == null)
                throw new System.ArgumentNullException("executor");

            // Stored as an empty string when null, so Message never returns null.
            _stMessage = stMessage ?? "";
            _severity = severity;
            _span = span;
            _errorCode = errorCode;
            _executor = executor;
            _path = path;
        }

        public override string Message
        {
            get { return _stMessage; }
        }

        public override Severity Severity
        {
            get { return _severity; }
        }

        public override int ErrorCode
        {
            get { return _errorCode; }
        }

        public override string Path
        {
            get { return _path; }
        }

        public override IScriptExecutor2 Executor
        {
            get { return _executor; }
        }

        public override int StartLine
        {
            get { return _span.Start.Line; }
        }

        public override int StartColumn
        {
            get { return _span.Start.Column; }
        }
    }
}
