// Stands in for the host framework's IDeviceManager10.
using System;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.DeviceObject
{
	public interface IDeviceManager10 : IDeviceManager2
	{
		IMetaObjectStub GetPlcDevice(int nProjectHandle, Guid objectGuid);
	}
}
