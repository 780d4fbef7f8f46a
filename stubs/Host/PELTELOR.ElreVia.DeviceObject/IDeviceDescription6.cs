// Stands in for the host framework's IDeviceDescription6.
using System;

namespace PELTELOR.ElreVia.DeviceObject
{
	public interface IDeviceDescription6 : IDeviceDescription
	{
		Version ImportPluginVersion { get; }
	}
}
