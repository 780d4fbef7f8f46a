// Stands in for the host framework's IOnlineDevice16.
using System;

namespace PELTELOR.ElreVia.Core.Online
{
	public interface IOnlineDevice16 : IOnlineDevice8
	{
		void SetDeviceIdentification(PELTELOR.ElreVia.Core.Device.IDeviceIdentification deviceIdentification);

		PELTELOR.ElreVia.Core.Device.IDeviceIdentification GetTargetIdent(out string stDescription, out string stAddress, out string stNodeName);
	}
}
