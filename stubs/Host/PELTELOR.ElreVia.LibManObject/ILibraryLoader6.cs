// Stands in for the host framework's ILibraryLoader6.
using System;

namespace PELTELOR.ElreVia.LibManObject
{
	public interface ILibraryLoader6
	{
		void LoadSystemPlaceholderLibrary(string stPlaceholder, string stVersion, int nProjectHandle, Guid parentObjectGuid, Guid libManObjectGuid);

		event EventHandler AfterLazyLibraryLoad;
		string LoadPlaceholderLibrary(string stPlaceholder, string stDefaultLibrary, int nProjectHandle, Guid parentObjectGuid, Guid libManObjectGuid, bool bSystemLibrary);
		void UnloadSystemPlaceholderLibrary(string stPlaceholder, int nProjectHandle, Guid parentObjectGuid, Guid libManObjectGuid);
	}
}
