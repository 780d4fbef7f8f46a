// Stands in for the host framework's ILanguageModelManager16.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface ILanguageModelManager16 : ILanguageModelManager
	{
		IParser CreateParser(IScanner scanner);
	}
}
