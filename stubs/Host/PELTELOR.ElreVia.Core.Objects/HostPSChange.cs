// Stands in for the host framework's change of the project structure: the node and what was done to it.
namespace PELTELOR.ElreVia.Core.Objects
{
	public class HostPSChange : IPSChange
	{
		public HostPSChange(IPSNode affectedNode, PSChangeAction action)
		{
			AffectedNode = affectedNode;
			Action = action;
		}

		public IPSNode AffectedNode { get; }

		public PSChangeAction Action { get; }
	}
}
