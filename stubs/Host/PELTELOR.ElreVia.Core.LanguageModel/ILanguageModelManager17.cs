// Stands in for the host framework's ILanguageModelManager17.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface ILanguageModelManager17 : ILanguageModelManager16
	{
		ILanguageModelBuilder CreateLanguageModelBuilder();
	}
}
