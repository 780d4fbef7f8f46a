// Stands in for the host framework's IDeviceCategory.
using System;

namespace PELTELOR.ElreVia.DeviceObject
{
	public interface IDeviceCategory
	{
		int Category { get; }

		string Name { get; }

		string Description { get; }

		Guid ParentDeviceCategory { get; }
	}
}
