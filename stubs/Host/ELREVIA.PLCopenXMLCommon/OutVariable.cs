// Stands in for the host framework's OutVariable: a variable that the value of its input is written to.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using PELTELOR.ElreVia.PLCopenXML;

namespace ELREVIA.PLCopenXMLCommon
{
	public class OutVariable : GraphicalObjectBase
	{
		public OutVariable(XmlElement element, IPLCopenXMLImportReporter reporter, bool bRequiresGeometrics) : base(element, reporter, bRequiresGeometrics)
		{
			Expression = element["expression"]?.InnerText;
			Negated = element.GetAttribute("negated") == "true";
			Edge = AbstractBoxVariable.ReadEdge(element);
			Storage = AbstractBoxVariable.ReadStorage(element);
		}

		public OutVariable(Position position, AddData addData, string stDocumentation, ulong nLocalId, decimal nHeight, decimal nWidth, string stGlobalId, ulong nExecutionOrder,
			ConnectionPointIn connectionPointIn, string stExpression, bool bNegated, EdgeModifier edge, StorageModifier storage)
			: base(position, addData, stDocumentation, nLocalId, nHeight, nWidth, stGlobalId, nExecutionOrder)
		{
			ConnectionPointIn = connectionPointIn;
			Expression = stExpression;
			Negated = bNegated;
			Edge = edge;
			Storage = storage;
		}

		public string Expression { get; }

		public bool Negated { get; }

		public EdgeModifier Edge { get; }

		public StorageModifier Storage { get; }

		public override T CreateImplementationPart<T>(IImplementationPartFactory<T> factory) { return factory.CreateImplementationPart(this); }

		public override void Dump(XmlWriter writer)
		{
			writer.WriteStartElement("outVariable");
			DumpAttributes(writer, false);
			AbstractBoxVariable.WriteModifiers(writer, Negated, Edge, Storage);
			DumpPosition(writer);
			ConnectionPointIn?.Dump(writer);
			writer.WriteElementString("expression", Expression ?? string.Empty);
			DumpAddData(writer);
			DumpDocumentation(writer);
			writer.WriteEndElement();
		}
	}
}
