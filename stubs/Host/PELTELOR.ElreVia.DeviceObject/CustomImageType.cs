// Stands in for the host framework's CustomImageType.
using System;

namespace PELTELOR.ElreVia.DeviceObject
{
	public enum CustomImageType
	{
		Laptop,
		Gateway,
		Device,
	}
}
