// Stands in for the host framework's IHasOnlineMode.
using System;

namespace PELTELOR.ElreVia.DeviceEditor
{
	public interface IHasOnlineMode
	{
	}
}
