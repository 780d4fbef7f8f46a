// Stands in for the host framework's Divergence.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using PELTELOR.ElreVia.PLCopenXML;

namespace ELREVIA.PLCopenXMLCommon
{
	public class Divergence : SFCObjectBase
	{
		private readonly IList<ConnectionPointOut> _outs;

		public Divergence(XmlElement element, IPLCopenXMLImportReporter reporter, bool bRequiresGeometrics, bool bSimultaneous)
			: base(element, reporter, bRequiresGeometrics)
		{
			Name = element.HasAttribute("name") ? element.GetAttribute("name") : null;
			Simultaneous = bSimultaneous;
		}

		public Divergence(Position position, AddData addData, string stDocumentation, ulong nLocalId, decimal nHeight, decimal nWidth, string stName, string stGlobalId,
			bool bSimultaneous, ConnectionPointIn connectionPointIn, IList<ConnectionPointOut> connectionPointOuts)
			: base(position, addData, stDocumentation, nLocalId, nHeight, nWidth, stGlobalId, 0)
		{
			Name = stName;
			Simultaneous = bSimultaneous;
			ConnectionPointIn = connectionPointIn;
			_outs = connectionPointOuts;
		}

		public string Name { get; }

		public bool Simultaneous { get; }

		public override T CreateImplementationPart<T>(IImplementationPartFactory<T> factory) { return factory.CreateImplementationPart(this); }

		public override void Dump(XmlWriter writer)
		{
			writer.WriteStartElement(Simultaneous ? "simultaneousDivergence" : "selectionDivergence");
			DumpAttributes(writer, false);
			if (Name != null)
				writer.WriteAttributeString("name", Name);
			DumpPosition(writer);
			ConnectionPointIn?.Dump(writer);
			if (_outs != null)
			{
				foreach (ConnectionPointOut cpo in _outs)
					cpo.Dump(writer);
			}
			DumpAddData(writer);
			DumpDocumentation(writer);
			writer.WriteEndElement();
		}
	}
}
