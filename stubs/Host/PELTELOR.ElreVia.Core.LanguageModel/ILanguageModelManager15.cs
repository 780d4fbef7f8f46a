// Stands in for the host framework's ILanguageModelManager15.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface ILanguageModelManager15 : ILanguageModelManager
	{
		event CompileEventHandler BeforeLocation;

		event CompileEventHandler AfterLocation;

		event CompileEventHandler AfterGenerateCode;
	}
}
