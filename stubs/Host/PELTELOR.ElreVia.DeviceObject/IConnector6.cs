// Stands in for the host framework's IConnector6.
using System;

namespace PELTELOR.ElreVia.DeviceObject
{
	public interface IConnector6 : IConnector5, IConnector2
	{
		bool AlwaysMapping { get; set; }
	}
}
