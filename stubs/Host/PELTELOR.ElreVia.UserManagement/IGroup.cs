// Stands in for the host framework's IGroup.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.UserManagement
{
	public interface IGroup
	{
		Guid Id { get; }

		string Name { get; }

		string Description { get; set; }

		bool IsEveryoneGroup { get; }

		bool IsOwnerGroup { get; }

		void AddMember(Guid memberId);

		void RemoveMember(Guid memberId);

		bool IsMember(Guid memberId);

		IEnumerable<IUser> GetAllUserMembers(bool bRecursive);

		IEnumerable<IGroup> GetAllGroupMembers();
	}
}
