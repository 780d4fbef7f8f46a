// Stands in for the host framework's IDeviceManagerInfo.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.DeviceObject
{
	public interface IDeviceManagerInfo
	{
		bool IsDevice { get; }

		PELTELOR.ElreVia.Core.Objects.IObject Object { get; }

		int ProjectHandle { get; }

		Guid ObjectGuid { get; }

		IList<IConnector> FindConnectors(int nModuleType, ConnectorRole? role = null);

		IConnector[] FindConnectors(int nModuleType);
	}
}
