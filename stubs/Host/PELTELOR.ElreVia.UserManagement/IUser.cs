// Stands in for the host framework's IUser.
using System;

namespace PELTELOR.ElreVia.UserManagement
{
	public interface IUser
	{
		Guid Id { get; }

		string Name { get; }

		string FullName { get; set; }

		string Description { get; set; }

		bool Active { get; set; }
	}
}
