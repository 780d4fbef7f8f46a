// Stands in for the host framework's ILMServiceProvider.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface ILMServiceProvider
	{
		ILMCreatorService CreatorService { get; }

		ILMCompileService CompileService { get; }

		ILMPreCompileService PreCompileService { get; }

		ILMDownloadedApplicationService DownloadedApplicationService { get; }

		ILMPouSetPersistenceService LMPouSetPersistenceService { get; }

		ILanguageModelProviderService LanguageModelProviderService { get; }

		ILMPreCompileStorageSizeEstimatorService PreCompileStorageSizeEstimatorService { get; }
	}
}
