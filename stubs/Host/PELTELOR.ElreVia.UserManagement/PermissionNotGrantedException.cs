// Stands in for the host framework's PermissionNotGrantedException.
using System;

namespace PELTELOR.ElreVia.UserManagement
{
	[Serializable]
	public class PermissionNotGrantedException : Exception
	{
		public PermissionNotGrantedException()
		{
		}

		public PermissionNotGrantedException(string message)
			: base(message)
		{
		}
	}
}
