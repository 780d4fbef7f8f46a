// Stands in for the host framework's ILibraryLoader.
using System;

namespace PELTELOR.ElreVia.LibManObject
{
	public interface ILibraryLoader
	{
		event EventHandler<LoadLibrariesEventArgs> AfterLoadingAllLibraries;
		void LoadLibrary(string stLibrary, int nProjectHandle, Guid objectGuid, bool bSystemLibrary);
	}
}
