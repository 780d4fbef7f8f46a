/*
 * An implementation object that also holds a replaceable table of routing paths.
 */
using System;

namespace PELTELOR.ElreVia.CFCObject
{
	public interface ICFCRoutingImplementationObject : ICFCImplementationObject
	{
		ICFCConnectionPathTable RoutingPaths { get; set; }
	}
}
