// Stands in for the host framework's ILibManObject6.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.LibManObject
{
	public interface ILibManObject6 : ILibManObject3
	{
		IEnumerable<ILibManNode> GetLibraryHierarchy();

		object Find(long lId);
	}
}
