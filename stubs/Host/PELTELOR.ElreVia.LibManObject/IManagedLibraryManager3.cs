// Stands in for the host framework's IManagedLibraryManager3.
namespace PELTELOR.ElreVia.LibManObject
{
	public interface IManagedLibraryManager3 : IManagedLibraryManager
	{
		void SavePrimaryProjectAsCompiledLibrary(string stPath);
	}
}
