// Stands in for the host framework's ILibManItem.
using System;

namespace PELTELOR.ElreVia.LibManObject
{
	public interface ILibManItem
	{
		bool SystemLibrary { get; }
		string Name { get; }
		long Id { get; }

		string Namespace { get; }
	}
}
