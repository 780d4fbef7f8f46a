// Stands in for the host framework's IExtendedObject.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ScriptEngine
{
	public interface IExtendedObject<T>
	{
		T BaseObject { get; }

		IEnumerable<object> Extensions { get; }
	}
}
