/*
 * Adds a nullable CorrespondingPageId and an IsLocked flag to routing connections.
 */
using System;

namespace PELTELOR.ElreVia.CFCObject
{
	public interface ICFCRoutingConnection2 : ICFCRoutingConnection
	{
		long? CorrespondingPageId { get; set; }
		bool IsLocked { get; set; }
	}
}
