// Stands in for the host framework's CredentialSourceKind.
using System;

namespace PELTELOR.ElreVia.Core.Online
{
	[Flags]
	public enum CredentialSourceKind
	{
		None = 0, Cache = 1, All = Cache
	}
}
