// Stands in for the host framework's IPackageInstallationContext4.
using System;

namespace PELTELOR.ElreVia.PackageManagement
{
	public interface IPackageInstallationContext4 : IPackageInstallationContext3
	{
		void SetSelectedComponents(int[] componentIds);

		bool NeedOptionProtection { get; }

		event EventHandler<PostInstallActionProgressEventArgs> PostInstallActionProgress;
	}
}
