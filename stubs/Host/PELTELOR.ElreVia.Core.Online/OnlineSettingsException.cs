// Stands in for the host framework's OnlineSettingsException: a device description's online settings are faulty.
using System;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.Core.Online
{
	public class OnlineSettingsException : Exception
	{
		public IDeviceObject m_dev;

		public OnlineSettingsException(IDeviceObject device, string stMessage)
			: base(stMessage)
		{
			m_dev = device;
		}
	}
}
