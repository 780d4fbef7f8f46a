// Stands in for the host framework's user management of one project: its users, groups (with the everyone and owner groups, the
// owner being the owner group's member), session and permission settings. The stand-in keeps no passwords, so a login needs the
// user's name only.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.UserManagement
{
	public class HostUserManagementData : ISession
	{
		public HostUserManagementData()
		{
			Users = new HostUserList();
			Groups = new HostGroupList(this);
			((HostGroup)Groups.Create("Everyone")).IsEveryoneGroup = true;
			HostGroup owners = (HostGroup)Groups.Create("Owner");
			owners.IsOwnerGroup = true;
			owners.AddMember(Users.Create("Owner").Id);
		}

		public HostUserList Users { get; }

		public HostGroupList Groups { get; }

		/// <summary>
		/// The permission states set for a group and permission.
		/// </summary>
		public Dictionary<Tuple<Guid, Guid>, PermissionState> PermissionStates { get; } = new Dictionary<Tuple<Guid, Guid>, PermissionState>();

		public Guid LoggedOnUserId { get; private set; }

		public DateTime LoginTime { get; private set; }

		public void Login(string stUserName, string stPassword)
		{
			IUser user = Users[stUserName];
			if (user == null || !user.Active)
				throw new InvalidOperationException("The user " + stUserName + " can't log in.");
			LoggedOnUserId = user.Id;
			LoginTime = DateTime.Now;
		}

		public void Logout()
		{
			LoggedOnUserId = Guid.Empty;
		}
	}
}
