// Stands in for the host framework's ILibraryResolutionContext.
namespace PELTELOR.ElreVia.LibManObject
{
	public interface ILibraryResolutionContext
	{
	}
}
