// Stands in for the host framework's IHasOnlineMode3.
using System;

namespace PELTELOR.ElreVia.Core.Views
{
	public interface IHasOnlineMode3 : PELTELOR.ElreVia.DeviceEditor.IHasOnlineMode2
	{
	}
}
