// Stands in for the host framework's IOnlineDevice17.
using System;

namespace PELTELOR.ElreVia.Core.Online
{
	public interface IOnlineDevice17 : IOnlineDevice16
	{
		Version RuntimeSystemVersion { get; }
	}
}
