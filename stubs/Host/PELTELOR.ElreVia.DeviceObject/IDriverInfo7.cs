// Stands in for the host framework's IDriverInfo7.
using System;

namespace PELTELOR.ElreVia.DeviceObject
{
	public interface IDriverInfo7 : IDriverInfo6
	{
		bool CreateForceVariables { get; set; }
	}
}
