// Stands in for the host framework's IOnlineDevice.
using System;

namespace PELTELOR.ElreVia.Core.Online
{
	public interface IOnlineDevice
	{
	}
}
