// Stands in for the host framework's LeftPowerRail: the left rail of a ladder body that its networks start from.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using PELTELOR.ElreVia.PLCopenXML;

namespace ELREVIA.PLCopenXMLCommon
{
	public class LeftPowerRail : GraphicalObjectBase
	{
		public LeftPowerRail(XmlElement element, IPLCopenXMLImportReporter reporter, bool bRequiresGeometrics) : base(element, reporter, bRequiresGeometrics) { }

		public LeftPowerRail(Position position, AddData addData, string stDocumentation, ulong nLocalId, decimal nHeight, decimal nWidth, string stGlobalId, ulong nExecutionOrder, IList<ConnectionPointOut> connectionPointOuts, ConnectionPointOut connectionPointOut)
			: base(position, addData, stDocumentation, nLocalId, nHeight, nWidth, stGlobalId, nExecutionOrder)
		{
			ConnectionPointOuts = connectionPointOuts ?? new List<ConnectionPointOut> { connectionPointOut };
		}

		public IList<ConnectionPointOut> ConnectionPointOuts { get; }

		public override T CreateImplementationPart<T>(IImplementationPartFactory<T> factory) { return factory.CreateImplementationPart(this); }

		public override void Dump(XmlWriter writer)
		{
			writer.WriteStartElement("leftPowerRail");
			DumpAttributes(writer, false);
			DumpPosition(writer);
			foreach (ConnectionPointOut cpo in ConnectionPointOuts ?? new List<ConnectionPointOut>())
				(cpo ?? ConnectionPointOut.Empty).Dump(writer);
			DumpAddData(writer);
			DumpDocumentation(writer);
			writer.WriteEndElement();
		}
	}
}
