// Stands in for the host framework's Contact: a ladder contact reading a variable, negated or edge-triggered.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using PELTELOR.ElreVia.PLCopenXML;

namespace ELREVIA.PLCopenXMLCommon
{
	public class Contact : GraphicalObjectBase
	{
		public Contact(XmlElement element, IPLCopenXMLImportReporter reporter, bool bRequiresGeometrics) : base(element, reporter, bRequiresGeometrics)
		{
			Variable = element["variable"]?.InnerText;
			Negated = element.GetAttribute("negated") == "true";
			Edge = AbstractBoxVariable.ReadEdge(element);
			Storage = AbstractBoxVariable.ReadStorage(element);
		}

		public Contact(Position position, AddData addData, string stDocumentation, ulong nLocalId, decimal nHeight, decimal nWidth, string stGlobalId, ConnectionPointIn connectionPointIn, bool bNegated, string stVariable, EdgeModifier edge, StorageModifier storage)
			: base(position, addData, stDocumentation, nLocalId, nHeight, nWidth, stGlobalId, 0)
		{
			ConnectionPointIn = connectionPointIn;
			Negated = bNegated;
			Variable = stVariable;
			Edge = edge;
			Storage = storage;
		}

		public string Variable { get; }

		public bool Negated { get; }

		public EdgeModifier Edge { get; }

		public StorageModifier Storage { get; }

		public override T CreateImplementationPart<T>(IImplementationPartFactory<T> factory) { return factory.CreateImplementationPart(this); }

		public override void Dump(XmlWriter writer)
		{
			writer.WriteStartElement("contact");
			DumpAttributes(writer, false);
			AbstractBoxVariable.WriteModifiers(writer, Negated, Edge, Storage);
			DumpPosition(writer);
			ConnectionPointIn?.Dump(writer);
			ConnectionPointOut.Empty.Dump(writer);
			writer.WriteElementString("variable", Variable ?? string.Empty);
			DumpAddData(writer);
			DumpDocumentation(writer);
			writer.WriteEndElement();
		}
	}
}
