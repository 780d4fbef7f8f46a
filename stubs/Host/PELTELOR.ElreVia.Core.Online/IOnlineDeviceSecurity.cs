// Stands in for the host framework's IOnlineDeviceSecurity: the security settings of a controller.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.Online
{
	public interface IOnlineDeviceSecurity
	{
		IList<ISecuritySetting> ReadSecuritySettings();

		void SendSecuritySettings(IList<ISecuritySetting> settings, bool bOnlyChanged);
	}
}
