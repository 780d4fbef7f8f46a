// Stands in for the host framework's IFlowVarRef.
using System;

namespace PELTELOR.ElreVia.Core.Online
{
	public interface IFlowVarRef
	{
	}
}
