// Stands in for the installer integration's IInstallerService.
using System;
using System.Collections.Generic;

namespace ELREVIA.InstallerIntegration
{
	public interface IInstallerService
	{
		Version InstallerVersion { get; }

		IEnumerable<IInstallationProfile> GetAllProfiles();
	}
}
