// Stands in for the host framework's IPLCopenXMLImportService (the PLCopen XML importer).
using System;
using System.IO;

namespace PELTELOR.ElreVia.PLCopenXML
{
	public interface IPLCopenXMLImportService
	{
		IPLCopenXMLFile Open(Stream stream);

		void Import(int nProjectHandle, Guid parentObjectGuid, IPLCopenXMLFile file, IPLCopenXMLImportItem[] items, bool bReplaceExisting, IPLCopenXMLImportReporter reporter);
	}
}
