// Stands in for the host framework's IPackageInstallationContext8.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.PackageManagement
{
	public interface IPackageInstallationContext8 : IPackageInstallationContext4
	{
		bool AvoidDeferredInstallation { get; set; }

		IEnumerable<string> CalculatePossibleTargetProfiles(out Exception reasonForNone);
	}
}
