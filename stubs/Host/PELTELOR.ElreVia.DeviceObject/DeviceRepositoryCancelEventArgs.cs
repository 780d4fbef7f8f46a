// Stands in for the host framework's DeviceRepositoryCancelEventArgs (a device description is about to be installed or updated).
using System;
using PELTELOR.ElreVia.Core.Device;

namespace PELTELOR.ElreVia.DeviceObject
{
	public class DeviceRepositoryCancelEventArgs : EventArgs
	{
		public DeviceRepositoryCancelEventArgs(IDeviceIdentification deviceIdentification)
		{
			DeviceIdentification = deviceIdentification;
		}

		public IDeviceIdentification DeviceIdentification { get; private set; }

		/// <summary>
		/// Cancels the installation; the repository throws the reason.
		/// </summary>
		public void Cancel(Exception reason)
		{
			CancelReason = reason;
		}

		public Exception CancelReason { get; private set; }
	}
}
