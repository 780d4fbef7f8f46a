// Stands in for the host framework's ScriptCompilationEventArgs.
using System;

namespace PELTELOR.ElreVia.ScriptEngine
{
	public abstract class ScriptCompilationEventArgs : EventArgs
	{
		public abstract IScriptExecutor2 Executor { get; }

		public abstract string Path { get; }

		public abstract object Origin { get; }

		public abstract IScriptSource Source { get; }

		public abstract Exception Exception { get; }

		public abstract event EventHandler<ScriptNotificationEventArgs> Notifications;
	}
}
