// Stands in for the host framework's ILanguageModelManager20.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface ILanguageModelManager20 : ILanguageModelManager15
	{
		event AddLanguageModelEventHandler AddLateLanguageModel;
	}
}
