// Stands in for the host framework's InVariable.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using PELTELOR.ElreVia.PLCopenXML;

namespace ELREVIA.PLCopenXMLCommon
{
	public class InVariable : GraphicalObjectBase
	{
		public InVariable(XmlElement element, IPLCopenXMLImportReporter reporter, bool bRequiresGeometrics)
			: base(element, reporter, bRequiresGeometrics)
		{
			Expression = element["expression"]?.InnerText;
			Negated = element.GetAttribute("negated") == "true";
			Edge = AbstractBoxVariable.ReadEdge(element);
			Storage = AbstractBoxVariable.ReadStorage(element);
			ConnectionPointOut = new ConnectionPointOut(element["connectionPointOut"], reporter, bRequiresGeometrics, Negated);
		}

		public InVariable(Position position, AddData addData, string stDocumentation, ulong nLocalId, decimal nHeight, decimal nWidth, string stGlobalId, ulong nExecutionOrder,
			ConnectionPointOut connectionPointOut, string stExpression, bool bNegated, EdgeModifier edge, StorageModifier storage)
			: base(position, addData, stDocumentation, nLocalId, nHeight, nWidth, stGlobalId, nExecutionOrder)
		{
			Expression = stExpression;
			ConnectionPointOut = connectionPointOut;
			Negated = bNegated;
			Edge = edge;
			Storage = storage;
		}

		public string Expression { get; }

		public ConnectionPointOut ConnectionPointOut { get; }

		public bool Negated { get; }

		public EdgeModifier Edge { get; }

		public StorageModifier Storage { get; }

		public override T CreateImplementationPart<T>(IImplementationPartFactory<T> factory) { return factory.CreateImplementationPart(this); }

		public override void Dump(XmlWriter writer)
		{
			writer.WriteStartElement("inVariable");
			DumpAttributes(writer, false);
			AbstractBoxVariable.WriteModifiers(writer, Negated, Edge, Storage);
			DumpPosition(writer);
			writer.WriteStartElement("connectionPointOut");
			writer.WriteEndElement();
			writer.WriteElementString("expression", Expression ?? string.Empty);
			DumpAddData(writer);
			DumpDocumentation(writer);
			writer.WriteEndElement();
		}
	}
}
