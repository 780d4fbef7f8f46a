/*
 * Binds one device identification to the shared OEMSettingsTargets, so the device can be read like
 * any other setting source. Each lookup is forwarded with that identification, and nothing is
 * stored here.
 */
namespace OEMSettings
{
	using PELTELOR.ElreVia.Core.Device;
	using CommunityToolkit.Diagnostics;

	internal class TargetSettingsSource : ISettingSource
	{
		private readonly IDeviceIdentification targetIdentification;
		private readonly OEMSettingsTargets targets;

		public TargetSettingsSource(IDeviceIdentification targetIdentification, OEMSettingsTargets targets)
		{
			Guard.IsNotNull(targetIdentification, nameof(targetIdentification));
			Guard.IsNotNull(targets, nameof(targets));
			this.targetIdentification = targetIdentification;
			this.targets = targets;
		}

		public bool TryGetValue(string key, out object? value)
		{
			return this.targets.TryGetTargetValue(this.targetIdentification, key, out value);
		}
	}
}
