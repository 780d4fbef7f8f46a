// Stands in for the host framework's NWL object in the PLCopenXML export and import: an FBD body is written and read by the
// FBD language of 088, a body shown as LD by its LD language.
using System;
using System.Xml;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.PLCopenXML;

namespace PELTELOR.ElreVia.NWLObject
{
	[TypeGuid("{0d5b8f0e-2a7c-4f3e-9b61-5c2e8d4a7f19}")]
	public class HostNWLPLCopenXML : IPLCopenXMLBodyImporter, IPLCopenXMLBodyExporter
	{
		public bool CanExportBody(IImplementationObject body)
		{
			return body is INWLImplementationObject;
		}

		public void ExportBody(XmlWriter writer, IImplementationObject body, IPLCopenXMLExportReporter reporter)
		{
			INWLImplementationObject nwl = (INWLImplementationObject)body;
			if (nwl.DefaultViewMode == "Ld")
				new PLCopenXML.LD(nwl, reporter).Dump(writer);
			else
				new PLCopenXML.FBD(nwl, reporter).Dump(writer);
		}

		public bool CanImportBody(XmlElement element, IObject owningObject)
		{
			return element.Name == "FBD" || element.Name == "LD";
		}

		public IImplementationObject ImportBody(XmlElement element, IObject owningObject, IPLCopenXMLImportReporter reporter)
		{
			HostNWLImplementationObject body = new HostNWLImplementationObject { OwnerObject = owningObject };
			if (element.Name == "LD")
				new PLCopenXML.LD(element, owningObject, reporter).Build(body, reporter);
			else
				new PLCopenXML.FBD(element, owningObject, reporter).Build(body, reporter);
			return body;
		}
	}
}
