// Stands in for the host framework's Connections.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using PELTELOR.ElreVia.PLCopenXML;

namespace ELREVIA.PLCopenXMLCommon
{
	public class Connections
	{
		private readonly IList<Connection> _connections;

		public Connections(IList<Connection> connections)
		{
			_connections = connections ?? new List<Connection>();
		}

		public IList<Connection> GetInputConnections()
		{
			return _connections;
		}

		public void Dump(XmlWriter writer)
		{
			foreach (Connection connection in _connections)
				connection.Dump(writer);
		}
	}

	/// <summary>
	/// An input of a graphical object: connections to other objects, or an expression.
	/// </summary>
}
