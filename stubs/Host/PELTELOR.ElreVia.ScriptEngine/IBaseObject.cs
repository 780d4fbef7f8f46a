// Stands in for the host framework's IBaseObject.

namespace PELTELOR.ElreVia.ScriptEngine
{
	public interface IBaseObject<T>
	{
		IExtendedObject<T> Extender { get; }
	}
}
