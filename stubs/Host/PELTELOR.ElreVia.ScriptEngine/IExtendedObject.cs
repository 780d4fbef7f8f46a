// Stands in for the host framework's IExtendedObject.

namespace PELTELOR.ElreVia.ScriptEngine
{
	public interface IExtendedObject<T>
	{
		T BaseObject { get; }
	}
}
