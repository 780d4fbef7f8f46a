// Stands in for the host framework's IPLCopenXMLAddDataProviderSFC.
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.SFCObject
{
	public interface IPLCopenXMLAddDataProviderSFC
	{
		ELREVIA.PLCopenXMLCommon.IData[] GetAddDataObjectSFCBody(string stElement, int nProjectHandle, Guid objectGuid, ISFCItem item, PELTELOR.ElreVia.PLCopenXML.IPLCopenXMLExportReporter reporter);
	}
}
