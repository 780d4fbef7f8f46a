// Stands in for the host framework's IPastedObject: an object being pasted or dropped into a structured view.
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
	public interface IPastedObject
	{
		Guid ObjectGuid { get; }

		Guid OldObjectGuid { get; }

		string Name { get; }

		IObject Object { get; }
	}
}
