// Stands in for the host framework's IGateway.
using System;

namespace PELTELOR.ElreVia.Core.Online
{
	public interface IGateway
	{
		string Name { get; }

		Guid GatewayGuid { get; }

		bool IsConnected { get; }

		IGatewayDriver Driver { get; }

		IGatewayParams DriverParameters { get; }

		Guid DriverGuid { get; }

		GatewayFlags Flags { get; }

		ITargetDescription[] GetCachedDevices();

		void Connect();

		void Disconnect();

		IAsyncResult BeginConnect(AsyncCallback callback, object asyncState);

		void EndConnect(IAsyncResult asyncResult);

		IAsyncResult BeginEnumDevices(EnumDevicesCallback enumDevicesCallback, AsyncCallback callback, object asyncState);

		void EndEnumDevices(IAsyncResult asyncResult);
	}
}
