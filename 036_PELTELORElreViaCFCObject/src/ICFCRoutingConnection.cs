using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.CFCObject
{
	/// <summary>
	/// The routing table's entry for one connection: it names the connection by its id, the
	/// table holds its points.
	/// </summary>
	[ReleasedInterface]
	public interface ICFCRoutingConnection
	{
		long ConnectionId { get; set; }

		ICFCPoint StartPoint { get; set; }


		bool IsUnroutable { get; set; }
	}
}
