// Stands in for the host framework's DeviceUserManagementFlags.
using System;

namespace PELTELOR.ElreVia.Core.Online
{
	[Flags]
	public enum DeviceUserManagementFlags
	{
		None = 0, MustChangePassword = 1, NoChangePasswordAllowed = 2
	}
}
