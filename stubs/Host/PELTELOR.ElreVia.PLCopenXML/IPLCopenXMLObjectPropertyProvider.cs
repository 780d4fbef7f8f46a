// Stands in for the host framework's IPLCopenXMLObjectPropertyProvider.
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.PLCopenXML
{
	public interface IPLCopenXMLObjectPropertyProvider
	{
	}
}
