// Stands in for the host framework's list of the groups of a project: groups found by id or by name (case-insensitive).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ElreVia.UserManagement
{
	public class HostGroupList : IGroupList
	{
		private readonly HostUserManagementData _data;

		internal readonly List<HostGroup> Items = new List<HostGroup>();

		public HostGroupList(HostUserManagementData data)
		{
			_data = data;
		}

		public IGroup this[Guid id] => Items.FirstOrDefault(group => group.Id == id);

		public IGroup this[string stName] => Items.FirstOrDefault(group => string.Equals(group.Name, stName, StringComparison.OrdinalIgnoreCase));

		public IGroup Create(string stName)
		{
			if (this[stName] != null)
				throw new ArgumentException("A group named " + stName + " exists already.", "stName");
			HostGroup group = new HostGroup(_data) { Name = stName };
			Items.Add(group);
			return group;
		}

		public void Remove(Guid id)
		{
			if (Items.RemoveAll(group => group.Id == id && !group.IsEveryoneGroup && !group.IsOwnerGroup) == 0)
				throw new GroupNotExistingException(id);
		}

		public void Rename(Guid id, string stNewName)
		{
			HostGroup group = (HostGroup)this[id] ?? throw new GroupNotExistingException(id);
			group.Name = stNewName;
		}

		public IEnumerator GetEnumerator() => Items.GetEnumerator();
	}
}
