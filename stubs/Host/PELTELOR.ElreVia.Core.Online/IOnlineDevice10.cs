// Stands in for the host framework's IOnlineDevice10.
using System;

namespace PELTELOR.ElreVia.Core.Online
{
	public interface IOnlineDevice10 : IOnlineDevice8
	{
		Guid DeviceObjectGuid { get; }
	}
}
