// Stands in for the host framework's BoxInputVariable: an input of a block and the connection it reads.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using PELTELOR.ElreVia.PLCopenXML;

namespace ELREVIA.PLCopenXMLCommon
{
	public class BoxInputVariable : AbstractBoxVariable
	{
		public BoxInputVariable(string stDocumentation, string stFormalParameter, bool bNegated, EdgeModifier edge, StorageModifier storage, bool bHidden, ConnectionPointIn connectionPointIn)
			: base(stDocumentation, stFormalParameter, bNegated, edge, storage, bHidden)
		{
			ConnectionPointIn = connectionPointIn;
		}

		public BoxInputVariable(XmlElement element, IPLCopenXMLImportReporter reporter)
			: base(element)
		{
			if (element["connectionPointIn"] != null)
				ConnectionPointIn = new ConnectionPointIn(element["connectionPointIn"], reporter);
		}

		public ConnectionPointIn ConnectionPointIn { get; }

		protected override void DumpConnectionPoints(XmlWriter writer)
		{
			ConnectionPointIn?.Dump(writer);
		}
	}
}
