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
		}

		public InVariable(Position position, AddData addData, string stDocumentation, ulong nLocalId, decimal nHeight, decimal nWidth, string stGlobalId, ulong nExecutionOrder,
			ConnectionPointOut connectionPointOut, string stExpression, bool bNegated, EdgeModifier edge, StorageModifier storage)
			: base(position, addData, stDocumentation, nLocalId, nHeight, nWidth, stGlobalId, nExecutionOrder)
		{
			Expression = stExpression;
		}

		public string Expression { get; }

		public override T CreateImplementationPart<T>(IImplementationPartFactory<T> factory) { return factory.CreateImplementationPart(this); }

		public override void Dump(XmlWriter writer)
		{
			writer.WriteStartElement("inVariable");
			DumpAttributes(writer, false);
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
