// Stands in for the host framework's hand-over of a body to the language that writes it into PLCopenXML (the counterpart of
// IPLCopenXMLBodyImporter): the export finds it like the import finds the body importers.
using System;
using System.Xml;
using PELTELOR.ElreVia.ImplementationObject;

namespace PELTELOR.ElreVia.PLCopenXML
{
	public interface IPLCopenXMLBodyExporter
	{
		bool CanExportBody(IImplementationObject body);

		void ExportBody(XmlWriter writer, IImplementationObject body, IPLCopenXMLExportReporter reporter);
	}
}
