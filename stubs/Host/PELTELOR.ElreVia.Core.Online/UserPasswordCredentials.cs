// Stands in for the host framework's UserPasswordCredentials.

namespace PELTELOR.ElreVia.Core.Online
{
	public class UserPasswordCredentials
	{
		public string Username { get; set; }

		public string Password { get; set; }
	}
}
