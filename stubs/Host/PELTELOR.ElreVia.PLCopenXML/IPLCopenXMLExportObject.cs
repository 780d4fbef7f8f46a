// Stands in for the host framework's IPLCopenXMLExportObject.
using System;

namespace PELTELOR.ElreVia.PLCopenXML
{
	public interface IPLCopenXMLExportObject
	{
		int ProjectHandle { get; }

		Guid ObjectGuid { get; }

		IPLCopenXMLExportObject Parent { get; }

		IPLCopenXMLExportObject[] Children { get; }

		bool RequiresParentObject { get; }

		bool MarkedForExport { get; set; }
	}
}
