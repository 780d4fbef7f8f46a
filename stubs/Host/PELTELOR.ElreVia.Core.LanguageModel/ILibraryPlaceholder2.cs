// Stands in for the host framework's ILibraryPlaceholder2.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface ILibraryPlaceholder2 : ILibraryPlaceholder
	{
		bool QualifiedOnlyLocal { get; }
	}
}
