// Stands in for the host framework's BoxOutputVariable: an output of a block.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using PELTELOR.ElreVia.PLCopenXML;

namespace ELREVIA.PLCopenXMLCommon
{
	public class BoxOutputVariable : AbstractBoxVariable
	{
		public BoxOutputVariable(string stDocumentation, string stFormalParameter, bool bNegated, EdgeModifier edge, StorageModifier storage, bool bHidden, ConnectionPointOut connectionPointOut)
			: base(stDocumentation, stFormalParameter, bNegated, edge, storage, bHidden)
		{
			ConnectionPointOut = connectionPointOut;
		}

		public BoxOutputVariable(XmlElement element, IPLCopenXMLImportReporter reporter)
			: base(element)
		{
			if (element["connectionPointOut"] != null)
				ConnectionPointOut = new ConnectionPointOut(element["connectionPointOut"], reporter, false, Negated);
		}

		public ConnectionPointOut ConnectionPointOut { get; }

		protected override void DumpConnectionPoints(XmlWriter writer)
		{
			(ConnectionPointOut ?? ConnectionPointOut.Empty).Dump(writer);
		}
	}
}
