// Stands in for the host framework's OEM customization: it holds the values that are set on it, else asks the plug-ins' IOEMCustomizationProvider classes; no vendor file is read.
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core
{
	public class HostOEMCustomization : IOEMCustomization
	{
		private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

		public string ProductPathComponent { get; set; } = "ELREVIA";

		public bool HasValue(string stSection, string stKey)
		{
			return _values.ContainsKey(stSection + "\n" + stKey) || Providers().Any(p => p.HasValue(stSection, stKey));
		}

		public object GetValue(string stSection, string stKey)
		{
			object value;
			if (_values.TryGetValue(stSection + "\n" + stKey, out value))
				return value;
			IOEMCustomizationProvider provider = Providers().FirstOrDefault(p => p.HasValue(stSection, stKey));
			return provider != null ? provider.GetValue(stSection, stKey) : null;
		}

		private static IEnumerable<IOEMCustomizationProvider> Providers()
		{
			return ComponentManager.Singleton.FindImplementations(typeof(IOEMCustomizationProvider))
				.Select(t => (IOEMCustomizationProvider)ComponentManager.Singleton.GetShared(t));
		}

		public bool GetBoolValue(string stSection, string stKey)
		{
			return System.Convert.ToBoolean(GetValue(stSection, stKey));
		}

		public int GetIntValue(string stSection, string stKey)
		{
			return System.Convert.ToInt32(GetValue(stSection, stKey));
		}

		public string GetStringValue(string stSection, string stKey)
		{
			return System.Convert.ToString(GetValue(stSection, stKey));
		}

		public void SetValue(string stSection, string stKey, object value)
		{
			_values[stSection + "\n" + stKey] = value;
		}
	}
}
