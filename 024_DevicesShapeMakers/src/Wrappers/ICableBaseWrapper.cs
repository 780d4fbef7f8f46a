/*
 * A cable contract exposing the device Guid and port number at both ends, plus connect and
 * disconnect calls.
 */
using System;

namespace DevicesShapeMakers.Wrappers
{
	public interface ICableBaseWrapper : IDeviceBaseWrapper
	{
		Guid FromDeviceGuid { get; }
		Guid ToDeviceGuid { get; }
		byte FromDevicePort { get; }
		byte ToDevicePort { get; }

		void Connect(bool isConnectTo, IDeviceBaseWrapper deviceWrapper, byte modulePortNum);

		void Disconnect(bool isDisconnectoTo);
	}
}
