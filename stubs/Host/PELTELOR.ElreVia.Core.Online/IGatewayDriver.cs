// Stands in for the host framework's IGatewayDriver.
using System;

namespace PELTELOR.ElreVia.Core.Online
{
	public interface IGatewayDriver
	{
		IDeviceAddress CreateDeviceAddress(string stAddress);

		IGatewayParamDescription[] GetParameterDescriptions();

		int MinPingInterval { get; }

		Guid DriverGuid { get; }

		string Name { get; }

		IGatewayParams CreateParams();
	}
}
