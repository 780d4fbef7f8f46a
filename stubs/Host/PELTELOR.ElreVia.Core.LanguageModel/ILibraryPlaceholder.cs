// Stands in for the host framework's ILibraryPlaceholder.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface ILibraryPlaceholder
	{
	}
}
