// Stands in for the host framework's ILanguageModelManager22.
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface ILanguageModelManager22 : ILanguageModelManager21
	{
		IPreCompileContext[] PrecompileContexts { get; }
	}
}
