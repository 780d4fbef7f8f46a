// Stands in for the host framework's ILibraryPlaceholderResolution3.
namespace PELTELOR.ElreVia.LibManObject
{
	public interface ILibraryPlaceholderResolution3 : ILibraryPlaceholderResolution
	{
	}
}
