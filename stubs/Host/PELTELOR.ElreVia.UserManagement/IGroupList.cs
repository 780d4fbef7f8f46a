// Stands in for the host framework's IGroupList.
using System;
using System.Collections;

namespace PELTELOR.ElreVia.UserManagement
{
	public interface IGroupList : IEnumerable
	{
		IGroup this[Guid id] { get; }

		IGroup this[string stName] { get; }

		IGroup Create(string stName);

		void Remove(Guid id);

		void Rename(Guid id, string stNewName);
	}
}
