// Stands in for the host framework's IManagedLibManItem2.
namespace PELTELOR.ElreVia.LibManObject
{
	public interface IManagedLibManItem2 : IManagedLibManItem
	{
		IManagedLibrary GetManagedLibrary(ILibraryResolutionContext context);
	}
}
