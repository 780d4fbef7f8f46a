// Stands in for the host framework's IConnectorCollection.
using System;

namespace PELTELOR.ElreVia.DeviceObject
{
	public interface IConnectorCollection : System.Collections.IEnumerable
	{

		int Count { get; }

		IConnector this[int nIndex] { get; }
	}
}
