// Stands in for the host framework's IPLCopenXMLExportService3.
using System.Collections.Generic;
using System.IO;

namespace PELTELOR.ElreVia.PLCopenXML
{
	public interface IPLCopenXMLExportService3 : IPLCopenXMLExportService2
	{
		IPLCopenXMLExportSettings CreateExportSettings();

		void Export(int nProjectHandle, IEnumerable<IPLCopenXMLExportObject> objects, Stream stream, IPLCopenXMLExportSettings settings, IPLCopenXMLExportReporter reporter);
	}
}
