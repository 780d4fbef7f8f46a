// Stands in for the host framework's ILMPreCompileService: the precompiled POUs of applications and libraries and the events of their changes.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface ILMPreCompileService
	{
		event SignatureChangedEventHandler SignatureChanged;

		event SignatureChangedEventHandler SignatureDeleted;

		event SignatureChangedEventHandler SignatureInserted;

		event EventHandler<CompiledPOUChangedEventArgs> CompiledPOUChanged;

		IEnumerable<ILMPreCompileSet> PrecompileSets { get; }

		IEnumerable<ILMPreCompileSet> LibrarySets { get; }

		IEnumerable<ILMPreCompileSet> AllPreCompileSets(bool bWithApplications, bool bWithLibraries);

		ILMPreCompileSet GetPreCompileSet(Guid applicationGuid);


		IEnumerable<ISignature> FindSignaturesByName(int nProjectHandle, Guid objectGuid, string stName);
	}
}
