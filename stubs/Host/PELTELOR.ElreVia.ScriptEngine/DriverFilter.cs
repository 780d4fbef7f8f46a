// Stands in for the host framework's DriverFilter.

namespace PELTELOR.ElreVia.ScriptEngine
{
	public delegate bool DriverFilter(IScriptDriver driver);
}
