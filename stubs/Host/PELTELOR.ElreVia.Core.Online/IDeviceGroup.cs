// Stands in for the host framework's IDeviceGroup.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.Online
{
	public interface IDeviceGroup
	{
		string Name { get; set; }

		DeviceUserManagementFlags Flags { get; }

		IList<string> UserMembers { get; }

		IList<string> GroupMembers { get; }

		bool CheckCyclicMembership(string stNewGroupMember);
	}
}
