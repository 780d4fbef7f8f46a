// Stands in for the host framework's IConnector2.
using System;

namespace PELTELOR.ElreVia.DeviceObject
{
	public interface IConnector2 : IConnector
	{
		IDriverInfo DriverInfo { get; }
	}
}
