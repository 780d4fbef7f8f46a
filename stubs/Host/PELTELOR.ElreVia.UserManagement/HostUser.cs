// Stands in for the host framework's user of a project's user management.
using System;

namespace PELTELOR.ElreVia.UserManagement
{
	public class HostUser : IUser
	{
		public Guid Id { get; } = Guid.NewGuid();

		public string Name { get; internal set; }

		public string FullName { get; set; }

		public string Description { get; set; }

		public bool Active { get; set; } = true;
	}
}
