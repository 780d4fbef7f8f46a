// Stands in for the host framework's ILibraryLoader11.
namespace PELTELOR.ElreVia.LibManObject
{
	public interface ILibraryLoader11 : ILibraryLoader8
	{
		ILibraryResolutionContext CreateResolutionContext();
	}
}
