// Stands in for the host framework's IOrderedSubObjects.
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
	public interface IOrderedSubObjects
	{
		int GetChildIndex(Guid objectGuid);
	}
}
