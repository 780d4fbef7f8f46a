// Stands in for the host framework's VendorElement: an element of a vendor's own, described by its alternative text and its additional data.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using PELTELOR.ElreVia.PLCopenXML;

namespace ELREVIA.PLCopenXMLCommon
{
	public class VendorElement : GraphicalObjectBase
	{
		public VendorElement(XmlElement element, IPLCopenXMLImportReporter reporter, bool bRequiresGeometrics) : base(element, reporter, bRequiresGeometrics)
		{
			AlternativeText = element["alternativeText"]?.InnerText;
		}

		public VendorElement(Position position, AddData addData, string stAlternativeText, ulong nLocalId)
			: base(position, addData, null, nLocalId, 0, 0, null, 0)
		{
			AlternativeText = stAlternativeText;
		}

		public VendorElement(Position position, AddData addData, string stAlternativeText, ulong nLocalId, decimal nHeight, decimal nWidth, string stGlobalId, ulong nExecutionOrder,
			IList<BoxInputVariable> inputVariables, IList<BoxInOutVariable> inOutVariables, IList<BoxOutputVariable> outputVariables)
			: base(position, addData, null, nLocalId, nHeight, nWidth, stGlobalId, nExecutionOrder)
		{
			AlternativeText = stAlternativeText;
		}

		public string AlternativeText { get; }

		public override T CreateImplementationPart<T>(IImplementationPartFactory<T> factory) { return factory.CreateImplementationPart(this); }

		public override void Dump(XmlWriter writer)
		{
			writer.WriteStartElement("vendorElement");
			DumpAttributes(writer, false);
			DumpPosition(writer);
			writer.WriteStartElement("alternativeText");
			writer.WriteElementString("xhtml", "http://www.w3.org/1999/xhtml", AlternativeText ?? string.Empty);
			writer.WriteEndElement();
			DumpAddData(writer);
			DumpDocumentation(writer);
			writer.WriteEndElement();
		}
	}
}
