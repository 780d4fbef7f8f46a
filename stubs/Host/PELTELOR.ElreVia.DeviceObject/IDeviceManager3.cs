// Stands in for the host framework's IDeviceManager3.
using System;

namespace PELTELOR.ElreVia.DeviceObject
{
	public interface IDeviceManager3 : IDeviceManager2
	{
		void ChangeActiveChildConnector(int nProjectHandle, Guid objectGuid, int nConnectorId);
	}
}
