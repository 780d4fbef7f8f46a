/*
 * Lets a parameter report and change its IsRetainVariable flag.
 */
using System;

namespace PELTELOR.ElreVia.CFCObject
{
	public interface ICFCParameterWithRetain
	{
		bool IsRetainVariable { get; set; }
	}
}
