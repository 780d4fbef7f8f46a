// Stands in for the host framework's IPLCopenXMLExportService2.
using System.Collections.Generic;
using System.IO;

namespace PELTELOR.ElreVia.PLCopenXML
{
	public interface IPLCopenXMLExportService2 : IPLCopenXMLExportService
	{
		void Export(int nProjectHandle, IEnumerable<IPLCopenXMLExportObject> objects, Stream stream, bool bExportFolderStructure, IPLCopenXMLExportReporter reporter);
	}
}
