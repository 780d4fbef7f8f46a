// Stands in for the host framework's target settings collection: the target settings of each device, by its identification; a device whose description sets none has empty settings, so every value reads as its default.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.TargetSettings
{
	public class HostTargetSettingsCollection : ITargetSettingsCollection
	{
		private readonly Dictionary<string, HostTargetSettings> _settings = new Dictionary<string, HostTargetSettings>();

		public ITargetSettings GetTargetSettingsById(PELTELOR.ElreVia.Core.Device.IDeviceIdentification deviceIdentification)
		{
			return GetSettings(deviceIdentification);
		}

		/// <summary>
		/// The settings of the device, made empty on the first call.
		/// </summary>
		public HostTargetSettings GetSettings(PELTELOR.ElreVia.Core.Device.IDeviceIdentification deviceIdentification)
		{
			string stKey = deviceIdentification.Type + ":" + deviceIdentification.Id + ":" + deviceIdentification.Version;
			lock (_settings)
			{
				HostTargetSettings settings;
				if (!_settings.TryGetValue(stKey, out settings))
					_settings[stKey] = settings = new HostTargetSettings();
				return settings;
			}
		}
	}
}
