// Stands in for the host framework's IDriverInfo2.
using System;

namespace PELTELOR.ElreVia.DeviceObject
{
	public interface IDriverInfo2 : IDriverInfo
	{
		bool CanSetIoApplication { get; }

		Guid IoApplication { get; set; }
	}
}
