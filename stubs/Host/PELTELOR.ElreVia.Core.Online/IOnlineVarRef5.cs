// Stands in for the host framework's IOnlineVarRef5.
using System;

namespace PELTELOR.ElreVia.Core.Online
{
	public interface IOnlineVarRef5 : IOnlineVarRef3
	{
		bool FlowControl { get; }

		bool Reached { get; }
	}
}
