// Stands in for the host framework's ILMCompileService: the compiled applications of the language model and the events of compiling.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface ILMCompileService
	{
		event CompileEventHandler AfterCompile;

		event CompileEventHandler CodeChanged;

		IEnumerable<ILMCompiledApplicationSet> CompiledApplicationSets { get; }

		ILMCompiledApplicationSet GetCompiledApplicationSet(Guid applicationGuid);

		ILMCompiledApplicationQuery QueryCompiledApplicationSet(Guid applicationGuid);

		ILMCompiledApplicationTypification GetTypificator(Guid applicationGuid);

		ILMCompiledApplicationContentDumper GetCompiledApplicationContentDumper(Guid applicationGuid);

		void GetCompiledIds(Guid applicationGuid, out Guid codeId, out Guid dataId);
	}
}
