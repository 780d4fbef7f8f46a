// Stands in for the host framework's OEM customization: it holds the values that are set on it, and no vendor file is read.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core
{
	public class HostOEMCustomization : IOEMCustomization
	{
		private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

		public string ProductPathComponent { get; set; } = "ELREVIA";

		public bool HasValue(string stSection, string stKey)
		{
			return _values.ContainsKey(stSection + "\n" + stKey);
		}

		public object GetValue(string stSection, string stKey)
		{
			object value;
			return _values.TryGetValue(stSection + "\n" + stKey, out value) ? value : null;
		}

		public void SetValue(string stSection, string stKey, object value)
		{
			_values[stSection + "\n" + stKey] = value;
		}
	}
}
