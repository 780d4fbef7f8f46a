// Stands in for the host framework's ISession.
using System;

namespace PELTELOR.ElreVia.UserManagement
{
	public interface ISession
	{
		void Login(string stUserName, string stPassword);

		void Logout();

		Guid LoggedOnUserId { get; }

		DateTime LoginTime { get; }
	}
}
