// Stands in for the host framework's project information object: the values of the project's information, by key.
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ProjectInfoObject
{
	[TypeGuid("{085afe48-c5d8-4ea5-ab0d-b35701fa6009}")]
	public class HostProjectInfoObject : HostObject, IProjectInfoObject
	{
		[DefaultSerialization("Values")]
		private Dictionary<string, object> _values = new Dictionary<string, object>();

		[DefaultSerialization("GeneratePropertyAccessorFunctions")]
		public bool GeneratePropertyAccessorFunctions { get; set; }

		public string[] Keys => _values.Keys.ToArray();

		public object GetValue(string stKey) => _values.TryGetValue(stKey, out object value) ? value : null;

		public bool ContainsValue(string stKey) => _values.ContainsKey(stKey);

		public void PutValue(string stKey, object value) => _values[stKey] = value;

		public void RemoveValue(string stKey) => _values.Remove(stKey);
	}
}
