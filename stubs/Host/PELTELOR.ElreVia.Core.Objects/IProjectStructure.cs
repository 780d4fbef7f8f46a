// Stands in for the host framework's IProjectStructure.
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
	public interface IProjectStructure
	{
		IPSNode FindNode(Guid objectGuid, bool includePreviews);

		IPSNode AddNode(Guid objectGuid, IObject obj, string stName);

		IPSNode[] GetNodes();
	}
}
