// Stands in for the host framework's IEmptyObject: an object whose type is missing, with the type guids it had.
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
	public interface IEmptyObject : IObject
	{
		Guid OriginalObjectTypeGuid { get; }

		Guid[] OriginalEmbeddedObjectTypeGuids { get; }
	}
}
