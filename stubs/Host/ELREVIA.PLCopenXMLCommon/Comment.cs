// Stands in for the host framework's Comment: a text placed in a graphical body.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using PELTELOR.ElreVia.PLCopenXML;

namespace ELREVIA.PLCopenXMLCommon
{
	public class Comment : GraphicalObjectBase
	{
		public Comment(XmlElement element, IPLCopenXMLImportReporter reporter, bool bRequiresGeometrics) : base(element, reporter, bRequiresGeometrics)
		{
			Content = element["content"]?.InnerText;
		}

		public Comment(Position position, AddData addData, string stDocumentation, ulong nLocalId, decimal nHeight, decimal nWidth, string stGlobalId, string stContent)
			: base(position, addData, stDocumentation, nLocalId, nHeight, nWidth, stGlobalId, 0)
		{
			Content = stContent;
		}

		public string Content { get; }

		public override T CreateImplementationPart<T>(IImplementationPartFactory<T> factory) { return factory.CreateImplementationPart(this); }

		public override void Dump(XmlWriter writer)
		{
			writer.WriteStartElement("comment");
			DumpAttributes(writer, false);
			DumpPosition(writer);
			writer.WriteStartElement("content");
			writer.WriteElementString("xhtml", "http://www.w3.org/1999/xhtml", Content ?? string.Empty);
			writer.WriteEndElement();
			DumpAddData(writer);
			DumpDocumentation(writer);
			writer.WriteEndElement();
		}
	}
}
