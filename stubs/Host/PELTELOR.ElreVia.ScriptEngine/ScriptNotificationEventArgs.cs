// Stands in for the host framework's ScriptNotificationEventArgs.
using System;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.ScriptEngine
{
	public abstract class ScriptNotificationEventArgs : EventArgs
	{
		public abstract string Message { get; }

		public abstract Severity Severity { get; }

		public abstract int ErrorCode { get; }

		public abstract string Path { get; }

		public abstract IScriptExecutor2 Executor { get; }

		public abstract int StartLine { get; }

		public abstract int StartColumn { get; }
	}
}
