// Stands in for the host framework's IConnector10.
using System;

namespace PELTELOR.ElreVia.DeviceObject
{
	public interface IConnector10 : IConnector9
	{
	}
}
