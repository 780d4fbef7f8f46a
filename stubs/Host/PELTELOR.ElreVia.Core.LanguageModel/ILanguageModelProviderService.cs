// Stands in for the host framework's ILanguageModelProviderService: the language model providers' view of applications and objects.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface ILanguageModelProviderService
	{
		event EventHandler AfterLazyLibraryLoad;

		string GetApplicationNameByGuid(Guid applicationGuid);

		Guid[] GetRelatedLanguageModel(Guid objectGuid);
	}
}
