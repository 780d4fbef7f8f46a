// Stands in for the host framework's list of the users of a project: users found by id or by name (case-insensitive).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ElreVia.UserManagement
{
	public class HostUserList : IUserList
	{
		internal readonly List<HostUser> Items = new List<HostUser>();

		public IUser this[Guid id] => Items.FirstOrDefault(user => user.Id == id);

		public IUser this[string stName] => Items.FirstOrDefault(user => string.Equals(user.Name, stName, StringComparison.OrdinalIgnoreCase));

		public IUser Create(string stName)
		{
			if (this[stName] != null)
				throw new ArgumentException("A user named " + stName + " exists already.", "stName");
			HostUser user = new HostUser { Name = stName };
			Items.Add(user);
			return user;
		}

		public void Remove(Guid id)
		{
			if (Items.RemoveAll(user => user.Id == id) == 0)
				throw new UserNotExistingException(id);
		}

		public void Rename(Guid id, string stNewName)
		{
			HostUser user = (HostUser)this[id] ?? throw new UserNotExistingException(id);
			user.Name = stNewName;
		}

		public IEnumerator GetEnumerator() => Items.GetEnumerator();
	}
}
