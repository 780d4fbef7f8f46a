// Stands in for the host framework's IDeviceManagerInfo.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.DeviceObject
{
	public interface IDeviceManagerInfo
	{
		bool IsDevice { get; }

		object Object { get; }

		int ProjectHandle { get; }

		Guid ObjectGuid { get; }

		IList<IConnector> FindConnectors(int nModuleType, ConnectorRole? role);
	}
}
