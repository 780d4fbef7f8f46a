// Stands in for the host framework's IPLCopenXMLImportReporter.
using System;

namespace PELTELOR.ElreVia.PLCopenXML
{
	public interface IPLCopenXMLImportReporter
	{
		void ReportError(string stMessage);
		void ReportWarning(string stMessage);

		void ReportSkipped(string stObjectName);
	}
}
