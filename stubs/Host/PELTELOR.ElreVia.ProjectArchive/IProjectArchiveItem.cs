// Stands in for the host framework's IProjectArchiveItem.
namespace PELTELOR.ElreVia.ProjectArchive
{
	public interface IProjectArchiveItem
	{
		IProjectArchiveCategory Category { get; }

		string Id { get; }
	}
}
