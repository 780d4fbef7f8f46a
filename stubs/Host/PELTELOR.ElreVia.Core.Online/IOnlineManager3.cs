// Stands in for the host framework's IOnlineManager3.
using System;

namespace PELTELOR.ElreVia.Core.Online
{
	public interface IOnlineManager3 : IOnlineManager
	{
		IOnlineApplication[] GetLoggedInApplications(bool bIncludeSimulation);
	}
}
