// Stands in for the host framework's ILanguageModelBuilder3.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface ILanguageModelBuilder3 : ILanguageModelBuilder
	{
	}
}
