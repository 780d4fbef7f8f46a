/*
 * Constructing Bootstrap extends the licenses already present so that they also allow this
 * family's target and CPU device ids.
 */
namespace NextoXF
{
	using System.Linq;
	using PELTELOR.ElreVia.Core.Components;
	using Evsatro.Utilities;

	[TypeGuid("{4ff94a9d-de41-401e-b00e-3bfa377fcd0d}")]
	[SystemInterface("Bootstrap")]
	public class Bootstrap
	{
		public Bootstrap() => InitializeLicenses();

		private static void InitializeLicenses()
		{
			var existingLicenses = LicensePermissions.AllLicenses;
			// Distinct drops any id that appears in both lists before they are passed on.
			var allowedDeviceIds = NextoXfTargetCpus.TargetDeviceIds.Concat(NextoXfTargetCpus.CpuDeviceIds).Distinct().ToArray();
			LicensePermissions.AddDevicesAllowedByLicense(existingLicenses, allowedDeviceIds);
		}
	}
}
