// Stands in for the host framework's IOnlineApplication9.
using System;

namespace PELTELOR.ElreVia.Core.Online
{
	public interface IOnlineApplication9 : IOnlineApplication5
	{
		event EventHandler<OnlineResetEventArgs> AfterApplicationReset;
	}
}
