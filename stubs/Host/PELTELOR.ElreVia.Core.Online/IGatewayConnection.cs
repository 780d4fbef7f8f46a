// Stands in for the host framework's IGatewayConnection.
using System;

namespace PELTELOR.ElreVia.Core.Online
{
	public interface IGatewayConnection
	{
		IGatewayDriver Driver { get; }

		IGatewayParams DriverParams { get; }

		bool IsConnected { get; }

		IAsyncResult BeginConnect(AsyncCallback asyncCallback, object state);

		void EndConnect(IAsyncResult result);

		IAsyncResult BeginDisconnect(AsyncCallback asyncCallback, object state);

		void EndDisconnect(IAsyncResult result);

		IAsyncResult BeginEnumDevices(EnumDevicesCallback deviceCallback, AsyncCallback asyncCallback, object state);

		void EndEnumDevices(IAsyncResult asyncResult);

		IChannel CreateChannel(IDeviceAddress address);
	}
}
