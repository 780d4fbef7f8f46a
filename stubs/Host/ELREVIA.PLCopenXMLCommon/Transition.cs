// Stands in for the host framework's Transition.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using PELTELOR.ElreVia.PLCopenXML;

namespace ELREVIA.PLCopenXMLCommon
{
	public class Transition : SFCObjectBase
	{
		public Transition(XmlElement element, IPLCopenXMLImportReporter reporter, bool bRequiresGeometrics)
			: base(element, reporter, bRequiresGeometrics)
		{
			XmlElement condition = element["condition"];
			if (condition != null)
			{
				if (condition["connectionPointIn"] != null)
					GetConditionConnections = new ConnectionPointIn(condition["connectionPointIn"], reporter);
				else if (condition["inline"] != null)
					GetConditionConnections = new ConnectionPointIn(null, null, condition["inline"].InnerText, null);
			}
		}

		public Transition(Position position, AddData addData, string stDocumentation, ulong nLocalId, decimal nHeight, decimal nWidth, string stGlobalId,
			ConnectionPointIn connectionPointIn, ConnectionPointIn condition, ulong nExecutionOrder)
			: base(position, addData, stDocumentation, nLocalId, nHeight, nWidth, stGlobalId, nExecutionOrder)
		{
			ConnectionPointIn = connectionPointIn;
			GetConditionConnections = condition;
		}

		public ConnectionPointIn GetConditionConnections { get; }

		public override T CreateImplementationPart<T>(IImplementationPartFactory<T> factory) { return factory.CreateImplementationPart(this); }

		public override void Dump(XmlWriter writer)
		{
			writer.WriteStartElement("transition");
			DumpAttributes(writer, false);
			DumpPosition(writer);
			ConnectionPointIn?.Dump(writer);
			if (GetConditionConnections != null)
			{
				writer.WriteStartElement("condition");
				GetConditionConnections.Dump(writer);
				writer.WriteEndElement();
			}
			DumpAddData(writer);
			DumpDocumentation(writer);
			writer.WriteEndElement();
		}
	}
}
