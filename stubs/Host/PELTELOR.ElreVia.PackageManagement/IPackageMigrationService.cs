// Stands in for the host framework's IPackageMigrationService (no implementation is rebuilt).
using System;

namespace PELTELOR.ElreVia.PackageManagement
{
	public interface IPackageMigrationService
	{
		bool BackupPackageFile(Guid packageId, Version packageVersion, string backupPath);

		void MigrateToAdditionalFolder();
	}
}
