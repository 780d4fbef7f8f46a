// Stands in for the host framework's IStructuredLanguageModelSnippetProvider.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IStructuredLanguageModelSnippetProvider : ILanguageModelSnippetProvider
	{
	}
}
