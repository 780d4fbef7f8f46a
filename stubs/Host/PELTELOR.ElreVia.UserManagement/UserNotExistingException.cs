// Stands in for the host framework's UserNotExistingException.
using System;

namespace PELTELOR.ElreVia.UserManagement
{
	public class UserNotExistingException : Exception
	{
		public UserNotExistingException(Guid userId)
			: base("No user or group has the id " + userId)
		{
		}
	}
}
