using System.Collections.Generic;

namespace PELTELOR.ElreVia.CFCObject
{
	/// <summary>
	/// A straight piece of routed path between two of its points, with the connections that run along it.
	/// </summary>
	public class CFCLineSegment : ICFCLineSegment
	{
		public ICFCPoint StartPoint { get; set; }

		public ICFCPoint EndPoint { get; set; }

		public Orientation Orientation { get; set; }

		public IEnumerable<ICFCRoutingConnection> ExistingConnections { get; set; }
	}
}
