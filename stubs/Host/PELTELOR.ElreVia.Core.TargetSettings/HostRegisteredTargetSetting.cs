// Stands in for the host framework's registered target setting: a path with its default value.
using System;
using System.Globalization;

namespace PELTELOR.ElreVia.Core.TargetSettings
{
	public class HostRegisteredTargetSetting : IRegisteredTargetSetting
	{
		public HostRegisteredTargetSetting(string stPath, object defaultValue, string stDescription)
		{
			Path = stPath;
			DefaultValue = defaultValue;
			Description = stDescription;
		}

		public string Path { get; }

		public object DefaultValue { get; }

		public string Description { get; }

		/// <summary>The device's value for the path, else the default; empty when neither is there.</summary>
		public string GetStringValue(ITargetSettings settings)
		{
			string stDefault = DefaultValue == null ? string.Empty : Convert.ToString(DefaultValue, CultureInfo.InvariantCulture);
			return (settings == null ? stDefault : settings.GetStringValue(Path, stDefault)) ?? string.Empty;
		}

		/// <summary>True for "true" or a non-zero number; false when the setting has no value.</summary>
		public bool GetBoolValue(ITargetSettings settings)
		{
			string st = GetStringValue(settings);
			bool b;
			if (bool.TryParse(st, out b))
				return b;
			long l;
			return long.TryParse(st, NumberStyles.Integer, CultureInfo.InvariantCulture, out l) && l != 0;
		}

		/// <summary>The value as a number, decimal or 0x hexadecimal; 0 when the setting has no value.</summary>
		public int GetIntValue(ITargetSettings settings)
		{
			string st = GetStringValue(settings);
			if (string.IsNullOrEmpty(st))
				return 0;
			st = st.Trim();
			if (st.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
				return (int)Convert.ToUInt32(st.Substring(2), 16);
			return int.Parse(st, CultureInfo.InvariantCulture);
		}
	}
}
