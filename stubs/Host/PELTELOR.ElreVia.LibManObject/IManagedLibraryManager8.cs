// Stands in for the host framework's IManagedLibraryManager8.

namespace PELTELOR.ElreVia.LibManObject
{
	public interface IManagedLibraryManager8 : IManagedLibraryManager3
	{
	}
}
