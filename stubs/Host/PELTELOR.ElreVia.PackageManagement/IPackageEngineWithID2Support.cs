// Stands in for the host framework's IPackageEngineWithID2Support.
using System;

namespace PELTELOR.ElreVia.PackageManagement
{
	public interface IPackageEngineWithID2Support
	{
		bool IsPackageInstalled(string packageId2, Version packageVersion);
	}
}
