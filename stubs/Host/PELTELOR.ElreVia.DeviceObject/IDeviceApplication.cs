// Stands in for the host framework's IDeviceApplication.
using System;

namespace PELTELOR.ElreVia.DeviceObject
{
	public interface IDeviceApplication : PELTELOR.ElreVia.Core.Objects.IObject
	{

	}
}
