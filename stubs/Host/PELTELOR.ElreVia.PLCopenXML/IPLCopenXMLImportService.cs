// Stands in for the host framework's IPLCopenXMLImportService (the PLCopen XML importer).
using System;
using System.Collections.Generic;
using System.IO;

namespace PELTELOR.ElreVia.PLCopenXML
{
	public interface IPLCopenXMLImportService
	{
		IPLCopenXMLFile Open(Stream stream);

		void Import(int nProjectHandle, Guid parentObjectGuid, IPLCopenXMLFile file, IEnumerable<IPLCopenXMLImportObject> items, bool bReplaceExisting, IPLCopenXMLImportReporter reporter);
	}
}
