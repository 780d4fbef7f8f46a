// Stands in for the host framework's GraphicalObjectBase.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using PELTELOR.ElreVia.PLCopenXML;

namespace ELREVIA.PLCopenXMLCommon
{
	public abstract class GraphicalObjectBase
	{
		private readonly string _stElementName;

		protected GraphicalObjectBase(XmlElement element, IPLCopenXMLImportReporter reporter, bool bRequiresGeometrics)
		{
			_stElementName = element.Name;
			ulong nLocalId;
			if (!ulong.TryParse(element.GetAttribute("localId"), out nLocalId))
				reporter.ReportError(string.Format("The element {0} has no valid localId.", element.Name));
			LocalId = nLocalId;
			Position = Position.Read(element["position"]);
			if (element["addData"] != null)
				AddData = new AddData(element["addData"], reporter);
			if (element["documentation"] != null)
				Documentation = element["documentation"].InnerText;
			if (element["connectionPointIn"] != null)
				ConnectionPointIn = new ConnectionPointIn(element["connectionPointIn"], reporter);
		}

		protected GraphicalObjectBase(Position position, AddData addData, string stDocumentation, ulong nLocalId, decimal nHeight, decimal nWidth, string stGlobalId, ulong nExecutionOrder)
		{
			Position = position;
			AddData = addData;
			Documentation = stDocumentation;
			LocalId = nLocalId;
		}

		public ulong LocalId { get; }

		public Position Position { get; }

		public AddData AddData { get; }

		public string Documentation { get; }

		protected ConnectionPointIn ConnectionPointIn { get; set; }

		public virtual IEnumerable<Connection> GetInputConnections()
		{
			return ConnectionPointIn?.GetInputConnections();
		}

		/// <summary>
		/// An object is terminal when no other object of the language takes it as input.
		/// </summary>
		public virtual bool IsTerminal(IGraphicalLanguage language)
		{
			return !language.GetAllObjects().Any(gob => gob.GetInputConnections()?.Any(c => c.RefLocalId == LocalId) == true);
		}

		public abstract T CreateImplementationPart<T>(IImplementationPartFactory<T> factory);

		public virtual void Dump(XmlWriter writer)
		{
			writer.WriteStartElement(_stElementName ?? GetType().Name.Substring(0, 1).ToLowerInvariant() + GetType().Name.Substring(1));
			DumpAttributes(writer, false);
			DumpPosition(writer);
			ConnectionPointIn?.Dump(writer);
			DumpAddData(writer);
			DumpDocumentation(writer);
			writer.WriteEndElement();
		}

		protected void DumpAttributes(XmlWriter writer, bool bWithSize)
		{
			writer.WriteAttributeString("localId", LocalId.ToString(CultureInfo.InvariantCulture));
		}

		protected void DumpPosition(XmlWriter writer)
		{
			(Position ?? new Position(0, 0)).Dump(writer, "position");
		}

		protected void DumpAddData(XmlWriter writer)
		{
			AddData?.Dump(writer);
		}

		protected void DumpDocumentation(XmlWriter writer)
		{
			if (Documentation != null)
				writer.WriteElementString("documentation", Documentation);
		}
	}
}
