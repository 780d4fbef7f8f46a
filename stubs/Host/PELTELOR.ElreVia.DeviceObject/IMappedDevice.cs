// Stands in for the host framework's IMappedDevice: one mapping of a logical device.
using System;

namespace PELTELOR.ElreVia.DeviceObject
{
	public interface IMappedDevice
	{
		bool IsMapped { get; }

		Guid GetMappedDevice { get; }

		/// <summary>
		/// The name of the device the logical device is mapped onto.
		/// </summary>
		string MappedDevice { get; set; }
	}
}
