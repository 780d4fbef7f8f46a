// Stands in for the host framework's ILibraryPlaceholder.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface ILibraryPlaceholder
	{
		string Name { get; }

		string DefaultLibraryId { get; }

		string Namespace { get; }

		bool PublishSymbols { get; }
	}
}
