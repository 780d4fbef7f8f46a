// Stands in for the host framework's IOnlineManager9.
using System;

namespace PELTELOR.ElreVia.Core.Online
{
	public interface IOnlineManager9 : IOnlineManager
	{
	}
}
