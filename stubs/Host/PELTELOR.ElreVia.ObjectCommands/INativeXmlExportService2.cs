// Stands in for the host framework's INativeXmlExportService2.
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ObjectCommands
{
	public interface INativeXmlExportService2
	{
		ErrorHandling ErrorHandling { get; set; }

		void Export(IEnumerable<IPSNode> nodes, string stDestination, bool bOneFilePerSubtree, Profile profile, string stProfileName, IArchiveReporter reporter);
	}
}
