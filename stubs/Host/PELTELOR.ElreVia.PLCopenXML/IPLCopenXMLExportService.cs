// Stands in for the host framework's IPLCopenXMLExportService.
using System;
using System.Collections.Generic;
using System.IO;

namespace PELTELOR.ElreVia.PLCopenXML
{
	public interface IPLCopenXMLExportService
	{
		IPLCopenXMLExportObject CreateExportObject(int nProjectHandle, Guid objectGuid);

		void Export(int nProjectHandle, IEnumerable<IPLCopenXMLExportObject> objects, Stream stream, IPLCopenXMLExportReporter reporter);
	}
}
