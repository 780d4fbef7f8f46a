// Stands in for the host framework's connectors of a device: the <Connector> elements of its description, in their order (an explicit
// one is an explicit connector).
using System;
using System.Collections;
using System.Linq;
using System.Xml.Linq;

namespace PELTELOR.ElreVia.DeviceObject
{
	public class HostConnectorCollection : IConnectorCollection2
	{
		private readonly HostConnector[] _connectors;

		public HostConnectorCollection(XElement device, IDeviceObject owner)
		{
			_connectors = HostDeviceXml.Children(device, "Connector").Select(e => HostDeviceXml.Wrapper(e, x => (bool?)x.Attribute("explicit") == true ? new HostExplicitConnector(x, owner) : new HostConnector(x, owner))).ToArray();
		}

		public int Count => _connectors.Length;

		public IConnector this[int nIndex] => _connectors[nIndex];

		public IConnector GetById(int nConnectorId)
		{
			return _connectors.FirstOrDefault(c => c.ConnectorId == nConnectorId);
		}

		public bool ContainsConnectorId(int nConnectorId)
		{
			return GetById(nConnectorId) != null;
		}

		public IEnumerator GetEnumerator()
		{
			return _connectors.GetEnumerator();
		}
	}
}
