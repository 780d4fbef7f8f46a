// Stands in for the host framework's IDeviceFamily.
using System;

namespace PELTELOR.ElreVia.DeviceObject
{
	public interface IDeviceFamily
	{
		int Family { get; }

		string Name { get; }

		string Description { get; }

		string ParentFamily { get; }

		IDeviceFamily[] SubFamilies { get; }
	}
}
