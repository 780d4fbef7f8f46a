// Stands in for the host framework's IConnector.
using System;

namespace PELTELOR.ElreVia.DeviceObject
{
	public interface IConnector
	{
	}
}
