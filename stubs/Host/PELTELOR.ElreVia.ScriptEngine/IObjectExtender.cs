// Stands in for the host framework's IObjectExtender.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ScriptEngine
{
	public interface IObjectExtender
	{
		IEnumerable<object> GetExtensions<T>(IExtendedObject<T> extendedObject) where T : IBaseObject<T>;
	}
}
