// Stands in for the host framework's IMEquatable.

namespace PELTELOR.ElreVia.ScriptEngine
{
	public interface IMEquatable<T>
	{
	}
}
