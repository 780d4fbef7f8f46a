// Stands in for the host framework's INativeXmlImportService2.
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;

namespace PELTELOR.ElreVia.ObjectCommands
{
	public interface INativeXmlImportService2
	{
		ErrorHandling ErrorHandling { get; set; }

		NativeImportResult Import(int nProjectHandle, IEnumerable<string> filenames, EntryFilter filter, INativeImportProgressReporter reporter);

		NativeImportResult Import(IPSNode parentNode, IEnumerable<string> filenames, EntryFilter filter, INativeImportProgressReporter reporter);
	}
}
