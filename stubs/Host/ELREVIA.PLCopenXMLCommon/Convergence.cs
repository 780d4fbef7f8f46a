// Stands in for the host framework's Convergence.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using PELTELOR.ElreVia.PLCopenXML;

namespace ELREVIA.PLCopenXMLCommon
{
	public class Convergence : SFCObjectBase
	{
		private readonly IList<ConnectionPointIn> _ins;

		public Convergence(XmlElement element, IPLCopenXMLImportReporter reporter, bool bRequiresGeometrics, bool bSimultaneous)
			: base(element, reporter, bRequiresGeometrics)
		{
			Simultaneous = bSimultaneous;
			_ins = element.ChildNodes.OfType<XmlElement>().Where(e => e.Name == "connectionPointIn").Select(e => new ConnectionPointIn(e, reporter)).ToList();
		}

		public Convergence(Position position, AddData addData, string stDocumentation, ulong nLocalId, decimal nHeight, decimal nWidth, string stGlobalId,
			bool bSimultaneous, IList<ConnectionPointIn> connectionPointIns, ConnectionPointOut connectionPointOut)
			: base(position, addData, stDocumentation, nLocalId, nHeight, nWidth, stGlobalId, 0)
		{
			Simultaneous = bSimultaneous;
			_ins = connectionPointIns;
		}

		public bool Simultaneous { get; }

		public override IEnumerable<Connection> GetInputConnections()
		{
			return _ins?.SelectMany(cpi => cpi.GetInputConnections() ?? Enumerable.Empty<Connection>()).ToList();
		}

		public override T CreateImplementationPart<T>(IImplementationPartFactory<T> factory) { return factory.CreateImplementationPart(this); }

		public override void Dump(XmlWriter writer)
		{
			writer.WriteStartElement(Simultaneous ? "simultaneousConvergence" : "selectionConvergence");
			DumpAttributes(writer, false);
			DumpPosition(writer);
			if (_ins != null)
			{
				foreach (ConnectionPointIn cpi in _ins)
					cpi.Dump(writer);
			}
			DumpAddData(writer);
			DumpDocumentation(writer);
			writer.WriteEndElement();
		}
	}
}
