// Stands in for the host framework's IPLCopenXMLBodyImporter.
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.PLCopenXML
{
	public interface IPLCopenXMLBodyImporter
	{
		bool CanImportBody(System.Xml.XmlElement element, PELTELOR.ElreVia.Core.Objects.IObject owningObject);

		PELTELOR.ElreVia.ImplementationObject.IImplementationObject ImportBody(System.Xml.XmlElement element, PELTELOR.ElreVia.Core.Objects.IObject owningObject, IPLCopenXMLImportReporter reporter);
	}
}
