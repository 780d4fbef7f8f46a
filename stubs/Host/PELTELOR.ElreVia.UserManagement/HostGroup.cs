// Stands in for the host framework's group of a project's user management: its members are users or groups, by id.
using System;
using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ElreVia.UserManagement
{
	public class HostGroup : IGroup
	{
		private readonly HostUserManagementData _data;

		private readonly List<Guid> _members = new List<Guid>();

		public HostGroup(HostUserManagementData data)
		{
			_data = data;
		}

		public Guid Id { get; } = Guid.NewGuid();

		public string Name { get; internal set; }

		public string Description { get; set; }

		public bool IsEveryoneGroup { get; internal set; }

		public bool IsOwnerGroup { get; internal set; }

		public void AddMember(Guid memberId)
		{
			if (!_members.Contains(memberId))
				_members.Add(memberId);
		}

		public void RemoveMember(Guid memberId) => _members.Remove(memberId);

		/// <summary>
		/// Everyone is a member of the everyone group.
		/// </summary>
		public bool IsMember(Guid memberId) => IsEveryoneGroup || _members.Contains(memberId);

		public IEnumerable<IUser> GetAllUserMembers(bool bRecursive)
		{
			IEnumerable<IUser> users = _data.Users.Cast<IUser>().Where(user => IsMember(user.Id));
			return bRecursive ? users.Concat(GetAllGroupMembers().SelectMany(group => group.GetAllUserMembers(true))).Distinct() : users;
		}

		public IEnumerable<IGroup> GetAllGroupMembers() => _data.Groups.Cast<IGroup>().Where(group => group != this && _members.Contains(group.Id));
	}
}
