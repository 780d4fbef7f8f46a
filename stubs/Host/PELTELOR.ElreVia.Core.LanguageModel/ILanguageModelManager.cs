// Stands in for the host framework's ILanguageModelManager.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface ILanguageModelManager
	{
	}
}
