// Stands in for the host framework's IUndoManager2.
namespace PELTELOR.ElreVia.Core.Objects
{
	public interface IUndoManager2 : IUndoManager
	{
	}
}
