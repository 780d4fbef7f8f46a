// Stands in for the host framework's ILanguageModelManager30.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface ILanguageModelManager30 : ILanguageModelManager21
	{
		void ProcessQueuedLibraryPreCompileContexts(bool bWait);

		IPreCompileContext[] LibraryContexts { get; }

		ICompileContext GetReferenceContextIfAvailable(Guid applicationGuid);
	}
}
