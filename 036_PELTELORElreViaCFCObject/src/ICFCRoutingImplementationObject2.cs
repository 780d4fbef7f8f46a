/*
 * Adds a flag telling whether the elements are space optimized.
 */
using System;

namespace PELTELOR.ElreVia.CFCObject
{
	public interface ICFCRoutingImplementationObject2 : ICFCRoutingImplementationObject
	{
		bool AreElementsSpaceOptimized { get; set; }
	}
}
