namespace OEMSettings
{
	using CdsObjectsHelper.Devices;
	using System.Collections.Generic;

	public interface IOEMSettingsBuilder
	{
		void AddDefaultSettings(IEnumerable<(string, object?)> source);

		void AddTargetSettings(MatchDeviceCriteria matchTarget, IEnumerable<(string, object?)> source);

		/// <summary>
		/// Loads the file with the loader and adds its settings as defaults.
		/// </summary>
		void AddConfig(string filePath, IFileLoader loader);

		IFileLoader CreateFileLoader(FileLoaderType fileType);
	}
}
