// Stands in for the host framework's ILibManNode (one library of a library manager's hierarchy).
namespace PELTELOR.ElreVia.LibManObject
{
	public interface ILibManNode
	{
		long Id { get; }

		IManagedLibrary ManagedLibrary { get; }
	}
}
