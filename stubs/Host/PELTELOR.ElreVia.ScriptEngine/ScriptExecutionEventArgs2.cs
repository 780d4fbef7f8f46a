// Stands in for the host framework's ScriptExecutionEventArgs2.

namespace PELTELOR.ElreVia.ScriptEngine
{
	public abstract class ScriptExecutionEventArgs2 : ScriptExecutionEventArgs
	{

	}
}
