// Stands in for the host framework's IManagedLibraryManager14.

namespace PELTELOR.ElreVia.LibManObject
{
	public interface IManagedLibraryManager14 : IManagedLibraryManager3
	{
	}
}
