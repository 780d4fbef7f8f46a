// Stands in for the host framework's LogCallback.

namespace PELTELOR.ElreVia.ScriptEngine
{
	public delegate void LogCallback(string stMessage);
}
