// Stands in for the host framework's online application: it reaches no controller, so it is logged in only when that is set on it.
using System;

namespace PELTELOR.ElreVia.Core.Online
{
	public class HostOnlineApplication : IOnlineApplication
	{
		public HostOnlineApplication(Guid applicationGuid)
		{
			ApplicationGuid = applicationGuid;
		}

		public Guid ApplicationGuid { get; }

		public bool IsLoggedIn { get; set; }
	}
}
