namespace NextoXF.OemSettings
{
	using System.Linq;
	using PELTELOR.ElreVia.Core.Components;
	using CdsObjectsHelper.Devices;
	using OEMSettings;
	using NextoSet;

	[TypeGuid("{CECC07AD-5F4B-4EAA-BA69-AD7166EAA4CD}")]
	internal class OEMSettingsLoader : IOEMSettingsLoader
	{
		/// <summary>
		/// The settings file applies to this family's targets only. As for the other families, the path
		/// is relative to the settings folder and a missing or invalid file is skipped.
		/// </summary>
		public void Load(IOEMSettingsBuilder builder)
		{
			var p = (yamlFileLoader: builder.CreateFileLoader(FileLoaderType.Yaml), builder);
			try
			{
				LoadAndAddSettingsToContext("./OemSettings/OEM_CommonFeatures-NextoXF.yaml", NextoXFDevices(NextoXfTargetCpus.Pairs.ToArray()), ref p);
			}
			catch (System.Exception)
			{
				//Nothing;
			}
		}

		private static void LoadAndAddSettingsToContext(string filePath, MatchDeviceCriteria matchTarget, ref (
			IFileLoader yamlFileLoader,
			IOEMSettingsBuilder builder) p)
		{
			var settings = p.yamlFileLoader.LoadSettingsFromFile(filePath);
			p.builder.AddTargetSettings(matchTarget, settings);
		}

		/// <summary>
		/// Matches by target device id only; the CPU ids in the pairs are not considered. The id
		/// list is projected again on every call.
		/// </summary>
		internal static MatchDeviceCriteria NextoXFDevices(TargetCpuPair[] targetCpuPairs) => device => targetCpuPairs.Select(p => p.TargetDeviceId).Contains(device.Id);
	}
}
