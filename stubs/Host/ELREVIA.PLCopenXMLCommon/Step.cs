// Stands in for the host framework's Step.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using PELTELOR.ElreVia.PLCopenXML;

namespace ELREVIA.PLCopenXMLCommon
{
	public class Step : SFCObjectBase
	{
		public Step(XmlElement element, IPLCopenXMLImportReporter reporter, bool bRequiresGeometrics)
			: base(element, reporter, bRequiresGeometrics)
		{
			Name = element.GetAttribute("name");
			IsInitial = element.GetAttribute("initialStep") == "true";
		}

		public Step(Position position, AddData addData, string stDocumentation, ulong nLocalId, decimal nHeight, decimal nWidth, string stGlobalId,
			ConnectionPointIn connectionPointIn, ConnectionPointOutAction connectionPointOutAction, string stName, bool bInitial, ulong nExecutionOrder)
			: base(position, addData, stDocumentation, nLocalId, nHeight, nWidth, stGlobalId, nExecutionOrder)
		{
			ConnectionPointIn = connectionPointIn;
			ConnectionPointOutAction = connectionPointOutAction;
			Name = stName;
			IsInitial = bInitial;
		}

		public string Name { get; }

		public bool IsInitial { get; }

		public ConnectionPointOutAction ConnectionPointOutAction { get; }

		public override T CreateImplementationPart<T>(IImplementationPartFactory<T> factory) { return factory.CreateImplementationPart(this); }

		public override void Dump(XmlWriter writer)
		{
			writer.WriteStartElement("step");
			DumpAttributes(writer, false);
			writer.WriteAttributeString("name", Name ?? string.Empty);
			writer.WriteAttributeString("initialStep", IsInitial ? "true" : "false");
			DumpPosition(writer);
			ConnectionPointIn?.Dump(writer);
			ConnectionPointOutAction?.Dump(writer);
			DumpAddData(writer);
			DumpDocumentation(writer);
			writer.WriteEndElement();
		}
	}
}
