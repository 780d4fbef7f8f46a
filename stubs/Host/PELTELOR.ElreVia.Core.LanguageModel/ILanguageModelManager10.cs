// Stands in for the host framework's ILanguageModelManager10.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface ILanguageModelManager10 : ILanguageModelManager4
	{
		event EventHandler AfterLazyLibraryLoad;
	}
}
