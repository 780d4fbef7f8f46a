// Stands in for the host framework's IDriverInfo5.
using System;

namespace PELTELOR.ElreVia.DeviceObject
{
	public interface IDriverInfo5 : IDriverInfo4
	{
		Guid BusCycleTaskGuid { get; set; }
	}
}
