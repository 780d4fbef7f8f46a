// Stands in for the host framework's IPLCopenXMLExportReporter.
using System;

namespace PELTELOR.ElreVia.PLCopenXML
{
	public interface IPLCopenXMLExportReporter
	{
		void ReportError(int nProjectHandle, Guid objectGuid, string stMessage);

		void ReportWarning(int nProjectHandle, Guid objectGuid, string stMessage);
	}
}
