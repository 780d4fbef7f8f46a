namespace OEMSettings
{
	using PELTELOR.ElreVia.Core.Device;

	/// <summary>
	/// Typed look-ups of the OEM settings; a missing key gives the type's default.
	/// </summary>
	public interface IOEMSettingsManager
	{
		TValue GetDefaultValue<TValue>(string key);

		TValue GetTargetValue<TValue>(IDeviceIdentification targetIdentification, string key);

		TValue GetLocalizableDefaultValue<TValue>(string key);

		TValue GetLocalizableTargetValue<TValue>(IDeviceIdentification targetIdentification, string key);
	}
}
