// Stands in for the host framework's ILanguageModelManager25.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface ILanguageModelManager25 : ILanguageModelManager22
	{
		ILanguageModelBuilder CreateLanguageModelBuilder();
	}
}
