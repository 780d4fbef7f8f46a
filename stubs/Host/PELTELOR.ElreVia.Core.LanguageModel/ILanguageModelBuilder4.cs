// Stands in for the host framework's ILanguageModelBuilder4.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface ILanguageModelBuilder4 : ILanguageModelBuilder3
	{
	}
}
