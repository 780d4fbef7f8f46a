// Stands in for the host framework's ILibraryLoader8.
using System;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.LibManObject
{
	public interface ILibraryLoader8
	{
		string LoadTemporaryLibrary(IManagedLibrary managedLibrary, string stFilePath, out IFileReference fileReference);

		void UnloadTemporaryLibrary(string stId);

		System.Collections.Generic.IEnumerable<string> GetReferencedLibraries(int nProjectHandle, Guid applicationGuid, string stTitle, string stCompany, bool bRecursive, bool bIncludePlaceholders);

		bool ParseDisplayName(string stDisplayName, out string stTitle, out string stVersion, out string stCompany);
	}
}
