// Stands in for the host framework's IPackageReferenceChecker.
using System;

namespace PELTELOR.ElreVia.PackageManagement
{
	public interface IPackageReferenceChecker
	{
		bool AssertPackageReferences(string packageFolder, out Exception exception);
	}
}
