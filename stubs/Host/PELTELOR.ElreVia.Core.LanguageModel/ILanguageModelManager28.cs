// Stands in for the host framework's ILanguageModelManager28.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface ILanguageModelManager28 : ILanguageModelManager22, ILanguageModelManager27
	{
	}
}
