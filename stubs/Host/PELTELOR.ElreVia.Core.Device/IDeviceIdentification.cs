// Stands in for the host framework's IDeviceIdentification.
using System;

namespace PELTELOR.ElreVia.Core.Device
{
	public interface IDeviceIdentification
	{
		int Type { get; }

		string Id { get; }

		string Version { get; }
	}
}
