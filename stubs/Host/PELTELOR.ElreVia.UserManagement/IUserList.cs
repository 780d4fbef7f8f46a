// Stands in for the host framework's IUserList.
using System;
using System.Collections;

namespace PELTELOR.ElreVia.UserManagement
{
	public interface IUserList : IEnumerable
	{
		IUser this[Guid id] { get; }

		IUser this[string stName] { get; }

		IUser Create(string stName);

		void Remove(Guid id);

		void Rename(Guid id, string stNewName);
	}
}
