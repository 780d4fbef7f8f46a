// Stands in for the host framework's IPLCopenXMLImportService2.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.PLCopenXML
{
	public interface IPLCopenXMLImportService2 : IPLCopenXMLImportService
	{
		void Import(int nProjectHandle, Guid parentObjectGuid, IPLCopenXMLFile file, IEnumerable<IPLCopenXMLImportObject> objects, bool bReplaceExisting, bool bImportFolderStructure, IPLCopenXMLImportReporter reporter);
	}
}
