// Stands in for the host framework's CredentialsType.
using System;

namespace PELTELOR.ElreVia.Core.Online
{
	[Flags]
	public enum CredentialsType
	{
		None = 0,
		User = 1,
		UserNamePassword = User
	}
}
