// Stands in for the host framework's UserPasswordCredentials2.

namespace PELTELOR.ElreVia.Core.Online
{
	public class UserPasswordCredentials2 : UserPasswordCredentials
	{
		public string NewPassword { get; set; }
	}
}
