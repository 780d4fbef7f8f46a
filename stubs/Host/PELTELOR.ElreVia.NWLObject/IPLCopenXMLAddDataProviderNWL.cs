// Stands in for the host framework's IPLCopenXMLAddDataProviderNWL.
using System;
using ELREVIA.PLCopenXMLCommon;
using PELTELOR.ElreVia.PLCopenXML;

namespace PELTELOR.ElreVia.NWLObject
{
	public interface IPLCopenXMLAddDataProviderNWL
	{
		IData[] GetAddDataObjectFBDBody(string stElement, int nProjectHandle, Guid objectGuid, INWLItem item, IPLCopenXMLExportReporter reporter);

		IData[] GetAddDataObjectFBDBody(string stElement, int nProjectHandle, Guid objectGuid, string stItem, IPLCopenXMLExportReporter reporter);

		IData[] GetAddDataObjectLDBody(string stElement, int nProjectHandle, Guid objectGuid, INWLItem item, IPLCopenXMLExportReporter reporter);

		IData[] GetAddDataObjectLDBody(string stElement, int nProjectHandle, Guid objectGuid, string stItem, IPLCopenXMLExportReporter reporter);
	}
}
