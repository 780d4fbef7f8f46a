// Stands in for the host framework's ISTSnippetProvider.
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.TextDocument;

namespace PELTELOR.ElreVia.STSnippetProvider
{
	public interface ISTSnippetProvider
	{
		string GetLanguageModelSnippet(ITextDocument textDocument, IScanner scanner);
	}
}
