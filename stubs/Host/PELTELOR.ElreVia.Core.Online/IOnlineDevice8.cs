// Stands in for the host framework's IOnlineDevice8.
using System;

namespace PELTELOR.ElreVia.Core.Online
{
	public interface IOnlineDevice8 : IOnlineDevice
	{
	}
}
