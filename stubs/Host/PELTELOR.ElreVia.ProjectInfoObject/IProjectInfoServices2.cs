// Stands in for the host framework's IProjectInfoServices2.
using System;
using System.Collections;

namespace PELTELOR.ElreVia.ProjectInfoObject
{
	public interface IProjectInfoServices2
	{
		IVersion CreateVersion(string stVersion);

		IVersion CreateVersion(Version version);

		ILibraryCategory CreateLibraryCategory(Guid id, Guid parentCategoryId, string stDefaultName, Hashtable localizedNames, Version version);

		ILibraryCategory[] CreateLibraryCategoryArray(int nLength);
	}
}
