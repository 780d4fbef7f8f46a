using PELTELOR.ElreVia.Core.Components;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.CFCObject
{
	/// <summary>
	/// ICFCLineSegment
	///  A line segment has a Start- and Endpoint, the Orientation of the Segment and a IEnumeration to display the connections passing this segment
	///  (Property "Anschlüsse" in Debugmode)
	/// </summary>
	[ReleasedInterface]
	public interface ICFCLineSegment
	{
		/// <summary>
		/// A segment is straight; Orientation states its direction and ExistingConnections lists
		/// every connection passing over it.
		/// </summary>
		ICFCPoint StartPoint { get; set; }
		ICFCPoint EndPoint { get; set; }
		Orientation Orientation { get; set; }
		IEnumerable<ICFCRoutingConnection> ExistingConnections { get; set; }
	}
}
