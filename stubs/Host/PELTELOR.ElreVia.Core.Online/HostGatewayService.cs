// Stands in for the host framework's gateway service: the system instance of IGatewayService; it describes a reported device with what the gateway told about it.
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Online
{
	[SystemInterface("PELTELOR.ElreVia.Core.Online.IGatewayService")]
	public class HostGatewayService : IGatewayService
	{
		public ITargetDescription2 CreateTargetDescription(IDeviceAddress address, IDeviceAddress parentAddress, uint dwTargetType, uint dwTargetId, uint dwTargetVersion, string stNodeName, string stDeviceName, string stVendorName)
		{
			return new HostTargetDescription(address, parentAddress, dwTargetType, dwTargetId, dwTargetVersion, stNodeName, stDeviceName, stVendorName);
		}
	}
}
