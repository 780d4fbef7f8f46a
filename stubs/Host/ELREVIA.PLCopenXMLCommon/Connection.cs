// Stands in for the host framework's Connection.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using PELTELOR.ElreVia.PLCopenXML;

namespace ELREVIA.PLCopenXMLCommon
{
	public class Connection
	{
		/// <summary>
		/// The name of the additional data that holds the branch a connection belongs to.
		/// </summary>
		public const string DataNameBranchId = "http://www.3s-software.com/plcopenxml/branchid";

		public Connection(IList<Position> positions, AddData addData, string stGlobalId, ulong nRefLocalId, string stFormalParameter)
		{
			AddData = addData;
			RefLocalId = nRefLocalId;
			FormalParameter = stFormalParameter;
		}

		public Connection(XmlElement element, IPLCopenXMLImportReporter reporter)
		{
			ulong nRefLocalId;
			if (!ulong.TryParse(element.GetAttribute("refLocalId"), out nRefLocalId))
				reporter.ReportError("A connection has no valid refLocalId.");
			RefLocalId = nRefLocalId;
			FormalParameter = element.HasAttribute("formalParameter") ? element.GetAttribute("formalParameter") : null;
		}

		public AddData AddData { get; }

		public ulong RefLocalId { get; }

		public string FormalParameter { get; }

		public void Dump(XmlWriter writer)
		{
			writer.WriteStartElement("connection");
			writer.WriteAttributeString("refLocalId", RefLocalId.ToString(CultureInfo.InvariantCulture));
			if (FormalParameter != null)
				writer.WriteAttributeString("formalParameter", FormalParameter);
			writer.WriteEndElement();
		}
	}
}
