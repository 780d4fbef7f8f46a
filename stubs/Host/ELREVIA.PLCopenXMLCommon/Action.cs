// Stands in for the host framework's Action.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using PELTELOR.ElreVia.PLCopenXML;

namespace ELREVIA.PLCopenXMLCommon
{
	public class Action : GraphicalObjectBase
	{
		public Action(XmlElement element, IPLCopenXMLImportReporter reporter, bool bRequiresGeometrics)
			: base(element, reporter, bRequiresGeometrics)
		{
			Qualifier parsed;
			Qualifier = Enum.TryParse(element.GetAttribute("qualifier"), out parsed) ? parsed : Qualifier.Non_Stored;
			Duration = element.GetAttribute("duration");
			Reference = element["reference"]?.GetAttribute("name");
		}

		public Action(Position position, AddData addData, string stDocumentation, ulong nLocalId, decimal nHeight, decimal nWidth, string stGlobalId,
			Qualifier qualifier, string stInline, string stDuration, string stReference, ConnectionPointOut connectionPointOut)
			: base(position, addData, stDocumentation, nLocalId, nHeight, nWidth, stGlobalId, 0)
		{
			Qualifier = qualifier;
			Inline = stInline;
			Duration = stDuration;
			Reference = stReference;
		}

		public Qualifier Qualifier { get; }

		public string Inline { get; }

		public string Duration { get; }

		public string Reference { get; }

		public override T CreateImplementationPart<T>(IImplementationPartFactory<T> factory) { return factory.CreateImplementationPart(this); }

		public override void Dump(XmlWriter writer)
		{
			writer.WriteStartElement("action");
			DumpAttributes(writer, false);
			writer.WriteAttributeString("qualifier", Qualifier.ToString());
			if (!string.IsNullOrEmpty(Duration))
				writer.WriteAttributeString("duration", Duration);
			DumpPosition(writer);
			if (Reference != null)
			{
				writer.WriteStartElement("reference");
				writer.WriteAttributeString("name", Reference);
				writer.WriteEndElement();
			}
			DumpAddData(writer);
			DumpDocumentation(writer);
			writer.WriteEndElement();
		}
	}
}
