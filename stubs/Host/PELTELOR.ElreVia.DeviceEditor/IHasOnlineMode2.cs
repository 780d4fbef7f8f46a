// Stands in for the host framework's IHasOnlineMode2.
using System;

namespace PELTELOR.ElreVia.DeviceEditor
{
	public interface IHasOnlineMode2 : IHasOnlineMode
	{
	}
}
