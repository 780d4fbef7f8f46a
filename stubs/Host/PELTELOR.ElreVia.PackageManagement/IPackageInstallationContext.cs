// Stands in for the host framework's IPackageInstallationContext: one installation or uninstallation of a package.
using System;

namespace PELTELOR.ElreVia.PackageManagement
{
	public interface IPackageInstallationContext
	{
		IPackage Package { get; }

		bool NeedRestart { get; }

		void SelectComplete();

		void SelectTypical();

		void SelectComponent(int componentId, bool selected);

		int[] GetSelectedComponents();

		bool AssertEnvironmentPrerequisites(out int failedComponent, out Exception exception);

		bool RequiresTargetProfile();

		string[] CalculatePossibleTargetProfiles();

		void SelectTargetProfile(string profileName, bool selected);

		string[] GetSelectedTargetProfiles();

		int[] GetRequiredTargetDirectoryIdsToConfigure();

		void SetTargetDirectory(int targetDirectoryId, string targetDirectory);

		event EventHandler<ComponentProgressEventArgs> ComponentProgress;

		event EventHandler<ItemProgressEventArgs> ItemProgress;

		event EventHandler<LogItemExceptionEventArgs> LogItemException;
	}
}
