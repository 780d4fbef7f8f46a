// Stands in for the host framework's IPLCopenXMLAddDataReaderSFC.
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.SFCObject
{
	public interface IPLCopenXMLAddDataReaderSFC
	{
		void ReadAddDataObjectSFCBody(ELREVIA.PLCopenXMLCommon.IData[] datas, ISFCItem item, PELTELOR.ElreVia.PLCopenXML.IPLCopenXMLImportReporter reporter);
	}
}
