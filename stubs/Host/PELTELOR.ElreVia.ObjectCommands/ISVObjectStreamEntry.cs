// Stands in for the host framework's ISVObjectStreamEntry.
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ObjectCommands
{
	public interface ISVObjectStreamEntry
	{
		IMetaObject MetaObject { get; }

		IObject Object { get; }

		object[] Path { get; }
	}
}
