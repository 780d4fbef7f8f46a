// Stands in for the host framework's IOnlineApplication12.
using System;

namespace PELTELOR.ElreVia.Core.Online
{
	public interface IOnlineApplication12 : IOnlineApplication9
	{
		bool FlowControlEnabled { get; }
	}
}
