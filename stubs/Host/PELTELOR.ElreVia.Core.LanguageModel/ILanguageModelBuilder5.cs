// Stands in for the host framework's ILanguageModelBuilder5.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface ILanguageModelBuilder5 : ILanguageModelBuilder4
	{
	}
}
