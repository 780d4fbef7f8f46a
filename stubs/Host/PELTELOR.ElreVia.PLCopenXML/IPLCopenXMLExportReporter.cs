// Stands in for the host framework's IPLCopenXMLExportReporter.
using System;

namespace PELTELOR.ElreVia.PLCopenXML
{
	public interface IPLCopenXMLExportReporter
	{
		void ReportWarning(int nProjectHandle, Guid objectGuid, string stMessage);
	}
}
