using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.DefaultGatewayClient
{
	/// <summary>
	/// The parameter values of a gateway of one driver, by parameter id.
	/// </summary>
	internal class GatewayParams : IGatewayParams
	{
		private readonly SortedDictionary<long, object> _values = new SortedDictionary<long, object>();

		public IEnumerable<long> Ids
		{
			get { return _values.Keys; }
		}

		/// <summary>
		/// An id that is not set gives null.
		/// </summary>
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
