// Stands in for the host framework's IProjectStructure.
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
	public interface IProjectStructure
	{
		IPSNode FindNode(Guid objectGuid, bool includePreviews = false);

		IPSNode AddNode(Guid objectGuid, IObject obj, string stName);

		IPSNode[] GetNodes();

		event EventHandler<PSChangedEventArgs> Changed;

		IPSNode[] GetAllNodes();

		int ProjectHandle { get; }

		void RemoveNodes(IPSNode[] nodes);

		void CopyToStream(IPSNode[] nodes, System.IO.Stream stream, bool bRecursive);
	}
}
