// Stands in for the host framework's IProjectStructure6.

namespace PELTELOR.ElreVia.Core.Objects
{
	public interface IProjectStructure6 : IProjectStructure
	{
		void RemoveNodes(IPSNode[] nodes);
	}
}
