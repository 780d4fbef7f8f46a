// Stands in for the host framework's ILanguageModelManager30.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface ILanguageModelManager30 : ILanguageModelManager21
	{
		void ProcessQueuedLibraryPreCompileContexts(bool bWait);

		IPreCompileContext[] LibraryContexts { get; }

		ICompileContext GetReferenceContextIfAvailable(Guid applicationGuid);

		bool IsExcludedFromBuild(int nProjectHandle, Guid objectGuid);

		bool IsExcludedFromBuild(int nProjectHandle, Guid objectGuid, out bool bInherited);
	}
}
