// Stands in for the host framework's ILibraryLoader3.
using System;

namespace PELTELOR.ElreVia.LibManObject
{
	public interface ILibraryLoader3
	{
		System.Collections.Generic.IEnumerable<string> GetReferencedLibraries(int nProjectHandle, Guid applicationGuid, string stPlaceholderResolution, string stLibraryFilter, bool bRecursive);

		bool ParseDisplayName(string stDisplayName, out string stTitle, out string stVersion, out string stCompany);
	}
}
