// Stands in for the host framework's IConnectorCollection2.
using System;

namespace PELTELOR.ElreVia.DeviceObject
{
	public interface IConnectorCollection2 : IConnectorCollection
	{
		IConnector GetById(int nConnectorId);

		bool ContainsConnectorId(int nConnectorId);
	}
}
