// Stands in for the host framework's ScriptExecutionEventArgs.
using System;

namespace PELTELOR.ElreVia.ScriptEngine
{
	public abstract class ScriptExecutionEventArgs : EventArgs
	{
		public abstract IScriptExecutor Executor { get; }

		public abstract string Path { get; }

		public abstract Exception Exception { get; }
	}
}
