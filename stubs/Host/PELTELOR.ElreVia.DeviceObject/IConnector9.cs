// Stands in for the host framework's IConnector9.
using System;

namespace PELTELOR.ElreVia.DeviceObject
{
	public interface IConnector9 : IConnector7
	{
		bool AlwaysMappingDisabled { get; }
	}
}
