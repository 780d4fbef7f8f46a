// Stands in for the host framework's IPLCopenXMLAddDataProviderSFC.
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.SFCObject
{
	public interface IPLCopenXMLAddDataProviderSFC
	{
	}
}
