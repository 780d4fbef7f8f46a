// Stands in for the host framework's GroupNotExistingException.
using System;

namespace PELTELOR.ElreVia.UserManagement
{
	public class GroupNotExistingException : Exception
	{
		public GroupNotExistingException(Guid groupId)
			: base("No user or group has the id " + groupId)
		{
		}
	}
}
