// Stands in for the host framework's IDriverInfo11.
using System;

namespace PELTELOR.ElreVia.DeviceObject
{
	public interface IDriverInfo11 : IDriverInfo8
	{
		AlwaysMappingMode PlcAlwaysMappingMode { get; set; }
	}
}
