// Stands in for the installer integration's IInstallationProfile.
using PELTELOR.ElreVia.Core.Components;

namespace ELREVIA.InstallerIntegration
{
	public interface IInstallationProfile
	{
		Profile Profile { get; }

		string InstallationDescription { get; }

		string ProfilePath { get; }
	}
}
