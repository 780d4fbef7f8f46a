// Stands in for the host framework's IScriptExecutor4.
using System;

namespace PELTELOR.ElreVia.ScriptEngine
{
	public interface IScriptExecutor4 : IScriptExecutor3, IDisposable
	{
		ScriptExecutorFlags ActiveExecutorFlags { get; }

		void LoadDrivers(DriverFilter filter);

		void AttachToDebugger();

		void DetachFromDebugger();

		string DebuggingMode { get; }
	}
}
