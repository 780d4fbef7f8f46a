// Stands in for the host framework's IDeviceManager10.
using System;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.DeviceObject
{
	public interface IDeviceManager10 : IDeviceManager3
	{
		IMetaObjectStub GetPlcDevice(int nProjectHandle, Guid objectGuid);
	}
}
