// Stands in for the host framework's IStructuredLanguageModelProvider.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IStructuredLanguageModelProvider
	{
	}
}
