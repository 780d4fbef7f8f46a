// Stands in for the host framework's IDeviceUserManagement4.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.Online
{
	public interface IDeviceUserManagement4 : IDeviceUserManagement3
	{
		void RemoveOnlineUser(string stName, string stPassword);

		void SetCredentialsUser(string stName, string stPassword);

		void SetPropertyUser(string stName, DeviceUserManagementFlags flags);

		void AddGroup(string stName, IList<string> groupMembers, IList<string> userMembers);

		void RemoveGroup(string stName);

		void SetGroupConfig(string stName, IList<string> groupMembers, IList<string> userMembers);

		void ExportUserManagement(string stPassword, out string stTempPath, out string stFileName);

		void ImportUserManagement(string stPassword, string stPath);
	}
}
