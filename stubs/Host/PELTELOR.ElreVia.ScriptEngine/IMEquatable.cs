// Stands in for the host framework's IMEquatable.
using System;

namespace PELTELOR.ElreVia.ScriptEngine
{
	public interface IMEquatable<T> : IBaseObject<T>, IEquatable<T>, IEquatable<IExtendedObject<T>>
	{
	}
}
