// Stands in for the host framework's IDriverInfo12.
using System;

namespace PELTELOR.ElreVia.DeviceObject
{
	public interface IDriverInfo12 : IDriverInfo11
	{
		bool PlcCreateWarningsAsErros { get; set; }
	}
}
