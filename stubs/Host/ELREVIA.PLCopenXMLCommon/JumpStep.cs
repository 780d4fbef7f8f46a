// Stands in for the host framework's JumpStep.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using PELTELOR.ElreVia.PLCopenXML;

namespace ELREVIA.PLCopenXMLCommon
{
	public class JumpStep : SFCObjectBase
	{
		public JumpStep(XmlElement element, IPLCopenXMLImportReporter reporter, bool bRequiresGeometrics)
			: base(element, reporter, bRequiresGeometrics)
		{
			Target = element.GetAttribute("targetName");
		}

		public JumpStep(string stTarget, Position position, AddData addData, string stDocumentation, ulong nLocalId, decimal nHeight, decimal nWidth, string stGlobalId,
			ConnectionPointIn connectionPointIn, ulong nExecutionOrder)
			: base(position, addData, stDocumentation, nLocalId, nHeight, nWidth, stGlobalId, nExecutionOrder)
		{
			Target = stTarget;
			ConnectionPointIn = connectionPointIn;
		}

		public string Target { get; }

		public override T CreateImplementationPart<T>(IImplementationPartFactory<T> factory) { return factory.CreateImplementationPart(this); }

		public override void Dump(XmlWriter writer)
		{
			writer.WriteStartElement("jumpStep");
			DumpAttributes(writer, false);
			writer.WriteAttributeString("targetName", Target ?? string.Empty);
			DumpPosition(writer);
			ConnectionPointIn?.Dump(writer);
			DumpAddData(writer);
			DumpDocumentation(writer);
			writer.WriteEndElement();
		}
	}
}
