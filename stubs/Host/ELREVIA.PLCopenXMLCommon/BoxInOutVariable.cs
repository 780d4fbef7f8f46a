// Stands in for the host framework's BoxInOutVariable: an in-out (by reference) parameter of a block.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using PELTELOR.ElreVia.PLCopenXML;

namespace ELREVIA.PLCopenXMLCommon
{
	public class BoxInOutVariable : AbstractBoxVariable
	{
		public BoxInOutVariable(string stDocumentation, string stFormalParameter, bool bNegated, EdgeModifier edge, StorageModifier storage, bool bHidden, ConnectionPointIn connectionPointIn, ConnectionPointOut connectionPointOut)
			: base(stDocumentation, stFormalParameter, bNegated, edge, storage, bHidden)
		{
			ConnectionPointIn = connectionPointIn;
			ConnectionPointOut = connectionPointOut;
		}

		public BoxInOutVariable(XmlElement element, IPLCopenXMLImportReporter reporter)
			: base(element)
		{
			if (element["connectionPointIn"] != null)
				ConnectionPointIn = new ConnectionPointIn(element["connectionPointIn"], reporter);
			if (element["connectionPointOut"] != null)
				ConnectionPointOut = new ConnectionPointOut(element["connectionPointOut"], reporter, false, Negated);
		}

		public ConnectionPointIn ConnectionPointIn { get; }

		public ConnectionPointOut ConnectionPointOut { get; }

		protected override void DumpConnectionPoints(XmlWriter writer)
		{
			ConnectionPointIn?.Dump(writer);
			(ConnectionPointOut ?? ConnectionPointOut.Empty).Dump(writer);
		}
	}
}
