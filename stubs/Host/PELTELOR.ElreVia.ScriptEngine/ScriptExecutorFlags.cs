// Stands in for the host framework's ScriptExecutorFlags.
using System;

namespace PELTELOR.ElreVia.ScriptEngine
{
	[Flags]
	public enum ScriptExecutorFlags
	{
		None = 0,
		AlwaysRunMainInTask = 1,
		DisableAbortSupport = 2,
		UseTemporaryFileForUnlocatableExecution = 4
	}
}
