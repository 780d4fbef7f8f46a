// Stands in for the host framework's IDriverInfo6.
using System;

namespace PELTELOR.ElreVia.DeviceObject
{
	public interface IDriverInfo6 : IDriverInfo5
	{
		bool PlcAlwaysMapping { get; set; }
	}
}
