// Stands in for the host framework's ConnectionPointIn.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using PELTELOR.ElreVia.PLCopenXML;

namespace ELREVIA.PLCopenXMLCommon
{
	public class ConnectionPointIn
	{
		public ConnectionPointIn()
		{
		}

		public ConnectionPointIn(Position relPosition, Connections connections, string stExpression)
			: this(relPosition, connections, stExpression, null)
		{
		}

		public ConnectionPointIn(Position relPosition, Connections connections, string stExpression, AddData addData)
		{
			ConnectionsOrExpression = connections != null ? (object)connections : stExpression;
			AddData = addData;
		}

		public ConnectionPointIn(XmlElement element, IPLCopenXMLImportReporter reporter)
		{
			if (element["expression"] != null)
				ConnectionsOrExpression = element["expression"].InnerText;
			else if (element["connection"] != null)
				ConnectionsOrExpression = new Connections(element.ChildNodes.OfType<XmlElement>().Where(e => e.Name == "connection").Select(e => new Connection(e, reporter)).ToList());
		}

		public object ConnectionsOrExpression { get; }

		public AddData AddData { get; }

		public IEnumerable<Connection> GetInputConnections()
		{
			return (ConnectionsOrExpression as Connections)?.GetInputConnections();
		}

		public void Dump(XmlWriter writer)
		{
			writer.WriteStartElement("connectionPointIn");
			if (ConnectionsOrExpression is Connections)
				((Connections)ConnectionsOrExpression).Dump(writer);
			else if (ConnectionsOrExpression is string)
				writer.WriteElementString("expression", (string)ConnectionsOrExpression);
			writer.WriteEndElement();
		}
	}
}
