namespace OEMSettings
{
	/// <summary>
	/// Hands its settings to the builder when the settings manager is first used.
	/// </summary>
	public interface IOEMSettingsLoader
	{
		void Load(IOEMSettingsBuilder builder);
	}
}
