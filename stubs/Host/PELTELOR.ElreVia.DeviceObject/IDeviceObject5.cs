// Stands in for the host framework's IDeviceObject5.
using System;

namespace PELTELOR.ElreVia.DeviceObject
{
	public interface IDeviceObject5 : IDeviceObject4
	{
		PELTELOR.ElreVia.Core.Device.IDeviceIdentification DeviceIdentificationNoSimulation { get; }
	}
}
