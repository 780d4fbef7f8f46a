// Stands in for the host framework's ScriptExecutionEventArgs3.
using System;

namespace PELTELOR.ElreVia.ScriptEngine
{
	public abstract class ScriptExecutionEventArgs3 : ScriptExecutionEventArgs2
	{
		public abstract IScriptSource Source { get; }

		public abstract int ExitCode { get; }

		public abstract object ExitArg { get; }

		public abstract object ReturnValue { get; }

		public abstract event EventHandler<ScriptNotificationEventArgs> Notifications;
	}
}
