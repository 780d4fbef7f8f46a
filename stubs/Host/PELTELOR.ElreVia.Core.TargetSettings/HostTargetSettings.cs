// Stands in for the host framework's target settings of one device: the values set on it, by key.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.TargetSettings
{
	public class HostTargetSettings : ITargetSettings
	{
		public Dictionary<string, string> Values { get; } = new Dictionary<string, string>();

		public string GetStringValue(string stKey, string stDefault)
		{
			string stValue;
			return Values.TryGetValue(stKey, out stValue) ? stValue : stDefault;
		}
	}
}
