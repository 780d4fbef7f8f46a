// Stands in for the host framework's "insert device" command: the same batch arguments as the "add device" command, the device being
// inserted below a device at the index given (-1 adds it at the end). The devices view's context menu offers only "Add Device".
using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.DeviceObject
{
	[TypeGuid("{99c26731-71f6-42cd-8184-434991a5bbc2}")]
	public class HostInsertDeviceCommand : HostAddDeviceCommand
	{
		public override string Name => "Insert Device";

		public override string[] BatchCommand => new[] { "device", "insert" };

		public override bool IsVisible(bool bContextMenu) => false;
	}
}
