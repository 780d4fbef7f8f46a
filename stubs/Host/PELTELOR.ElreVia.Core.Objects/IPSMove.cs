// Stands in for the host framework's IPSMove (a change that moved a node of the project structure).
namespace PELTELOR.ElreVia.Core.Objects
{
	public interface IPSMove : IPSChange
	{
		IPSNode OldParentNode { get; }

		IPSNode NewParentNode { get; }
	}
}
