// Stands in for the host framework's Jump: a jump to a label when its input is TRUE.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using PELTELOR.ElreVia.PLCopenXML;

namespace ELREVIA.PLCopenXMLCommon
{
	public class Jump : GraphicalObjectBase
	{
		public Jump(XmlElement element, IPLCopenXMLImportReporter reporter, bool bRequiresGeometrics) : base(element, reporter, bRequiresGeometrics)
		{
			Label = element.GetAttribute("label");
		}

		public Jump(Position position, AddData addData, string stDocumentation, ulong nLocalId, decimal nHeight, decimal nWidth, string stGlobalId, ulong nExecutionOrder, ConnectionPointIn connectionPointIn, string stLabel)
			: base(position, addData, stDocumentation, nLocalId, nHeight, nWidth, stGlobalId, nExecutionOrder)
		{
			ConnectionPointIn = connectionPointIn;
			Label = stLabel;
		}

		public string Label { get; }

		public override T CreateImplementationPart<T>(IImplementationPartFactory<T> factory) { return factory.CreateImplementationPart(this); }

		public override void Dump(XmlWriter writer)
		{
			writer.WriteStartElement("jump");
			DumpAttributes(writer, false);
			writer.WriteAttributeString("label", Label ?? string.Empty);
			DumpPosition(writer);
			ConnectionPointIn?.Dump(writer);
			DumpAddData(writer);
			DumpDocumentation(writer);
			writer.WriteEndElement();
		}
	}
}
