// Stands in for the host framework's IGatewayParams.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.Online
{
	public interface IGatewayParams
	{
		IEnumerable<long> Ids { get; }

		object this[long lId] { get; set; }
	}
}
