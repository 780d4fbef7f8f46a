/*
 * Settings maps keys to values and serves as a setting source through its inherited TryGetValue;
 * SettingsByTarget groups such dictionaries by device match criteria.
 */
namespace OEMSettings
{
	using CdsObjectsHelper.Devices;
	using CommunityToolkit.Diagnostics;
	using System.Collections.Generic;

	internal class Settings : Dictionary<string, object>, ISettingSource
	{
		public Settings()
		{
		}

		public Settings(IEnumerable<(string, object?)> source)
			: this()
		{
			Guard.IsNotNull(source, nameof(source));
			foreach ((string key, object? value) in source)
			{
				this.Add(key, value);
			}
		}
	}

	internal class SettingsByTarget : Dictionary<MatchDeviceCriteria, Settings>
	{
	}
}
