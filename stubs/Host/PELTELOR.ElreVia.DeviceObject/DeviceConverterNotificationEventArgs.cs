// Stands in for the host framework's DeviceConverterNotificationEventArgs.
using System;

namespace PELTELOR.ElreVia.DeviceObject
{
	public class DeviceConverterNotificationEventArgs : EventArgs
	{
		public DeviceConverterNotificationEventArgs(string stStreamName, string stNotificationText)
		{
			StreamName = stStreamName;
			NotificationText = stNotificationText;
		}

		public string StreamName { get; private set; }

		public string NotificationText { get; private set; }
	}
}
