// Stands in for the host framework's IOnlineApplicationObject.
using System;

namespace PELTELOR.ElreVia.ApplicationObject
{
	public interface IOnlineApplicationObject
	{
		Guid DeviceGuid { get; }
	}
}
