// Stands in for the host framework's IManagedLibManItem.
using System;

namespace PELTELOR.ElreVia.LibManObject
{
	public interface IManagedLibManItem : ILibManItem
	{
		string Namespace { get; }

		IManagedLibrary ManagedLibrary { get; }
	}
}
