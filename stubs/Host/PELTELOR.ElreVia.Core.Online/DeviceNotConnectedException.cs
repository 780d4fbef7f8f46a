// Stands in for the host framework's DeviceNotConnectedException.
using System;

namespace PELTELOR.ElreVia.Core.Online
{
	public class DeviceNotConnectedException : Exception
	{
		public DeviceNotConnectedException()
		{
		}

		public DeviceNotConnectedException(string stMessage)
			: base(stMessage)
		{
		}
	}
}
