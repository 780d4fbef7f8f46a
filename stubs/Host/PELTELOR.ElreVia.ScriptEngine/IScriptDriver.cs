// Stands in for the host framework's IScriptDriver.

namespace PELTELOR.ElreVia.ScriptEngine
{
	public interface IScriptDriver
	{
		void OnDriverLoad(IScriptExecutor executor);
	}
}
