// Stands in for the host framework's ILibraryCategory.
using System;
using System.Globalization;

namespace PELTELOR.ElreVia.ProjectInfoObject
{
	public interface ILibraryCategory
	{
		Guid Id { get; }

		Guid ParentCategoryId { get; }

		string DefaultName { get; }

		IVersion Version { get; }

		string GetLocalizedName(CultureInfo culture, bool bFallback);
	}
}
