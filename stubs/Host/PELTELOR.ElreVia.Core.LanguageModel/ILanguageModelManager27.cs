// Stands in for the host framework's ILanguageModelManager27.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface ILanguageModelManager27 : ILanguageModelManager22
	{
	}
}
