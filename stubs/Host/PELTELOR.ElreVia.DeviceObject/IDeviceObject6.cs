// Stands in for the host framework's IDeviceObject6.
using System;

namespace PELTELOR.ElreVia.DeviceObject
{
	public interface IDeviceObject6 : IDeviceObject
	{
		string UserManagement { get; set; }

	}
}
