// Stands in for the host framework's ILMDownloadedApplicationService: the applications as they were last downloaded.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface ILMDownloadedApplicationService
	{
		IEnumerable<ILMCompiledApplicationSet> CompiledApplicationSets { get; }

		void GetDownloadIds(Guid applicationGuid, out Guid codeId, out Guid dataId);
	}
}
