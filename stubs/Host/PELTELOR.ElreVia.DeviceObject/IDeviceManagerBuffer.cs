// Stands in for the host framework's IDeviceManagerBuffer.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.DeviceObject
{
	public interface IDeviceManagerBuffer
	{
		ICollection<Guid> DeviceGuids { get; }
	}
}
