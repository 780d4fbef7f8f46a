// Stands in for the host framework's IStructuredLanguageModelSnippetProvider.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IStructuredLanguageModelSnippetProvider : ILanguageModelSnippetProvider
	{
		object GetStructuredDeclarationSnippet(ILanguageModelBuilder builder, out Operator typeOfCase, out string stSelector);

		object GetStructuredImplementationSnippet(ILanguageModelBuilder builder);
	}
}
