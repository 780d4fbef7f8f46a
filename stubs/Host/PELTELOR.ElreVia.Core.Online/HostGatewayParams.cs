// Stands in for the host framework's gateway parameters: the values set, by parameter id.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.Online
{
	public class HostGatewayParams : IGatewayParams
	{
		private readonly SortedDictionary<long, object> _values = new SortedDictionary<long, object>();

		public IEnumerable<long> Ids => _values.Keys;

		public object this[long lId]
		{
			get
			{
				object value;
				return _values.TryGetValue(lId, out value) ? value : null;
			}
			set { _values[lId] = value; }
		}
	}
}
