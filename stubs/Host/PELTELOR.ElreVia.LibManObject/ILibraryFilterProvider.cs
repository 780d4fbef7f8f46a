// Stands in for the host framework's ILibraryFilterProvider.
using System;

namespace PELTELOR.ElreVia.LibManObject
{
	/// <summary>
	/// Decides whether the library manager lists a library.
	/// </summary>
	public interface ILibraryFilterProvider
	{
		bool DisplayLibrary(int nProjectHandle, Guid libManObjectGuid, string stDisplayName, bool bExpertMode);
	}
}
