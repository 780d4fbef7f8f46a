// Stands in for the host framework's ILanguageModelSnippetProvider.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface ILanguageModelSnippetProvider
	{
		string GetDeclarationSnippet();

		string GetImplementationSnippet();
	}
}
