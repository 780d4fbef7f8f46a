// Stands in for the host framework's DeviceCancelEventArgs.
using System;

namespace PELTELOR.ElreVia.DeviceObject
{
	public class DeviceCancelEventArgs : DeviceEventArgs
	{
		public DeviceCancelEventArgs(int nProjectHandle, Guid objectGuid, PELTELOR.ElreVia.Core.Device.IDeviceIdentification deviceIdentification)
			: base(nProjectHandle, objectGuid, deviceIdentification)
		{
		}

		/// <summary>
		/// Cancels the operation; the host throws the reason.
		/// </summary>
		public void Cancel(Exception reason)
		{
			CancelReason = reason;
		}

		public Exception CancelReason { get; private set; }
	}
}
