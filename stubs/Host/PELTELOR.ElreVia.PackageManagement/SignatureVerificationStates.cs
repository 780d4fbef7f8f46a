// Stands in for the host framework's SignatureVerificationStates: what a package signature check found.
using System;

namespace PELTELOR.ElreVia.PackageManagement
{
	[Flags]
	public enum SignatureVerificationStates
	{
		None = 0,
		Available = 1,
		Valid = 2,
		Verified = 4
	}
}
