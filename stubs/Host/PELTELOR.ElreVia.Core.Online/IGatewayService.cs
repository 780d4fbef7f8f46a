// Stands in for the host framework's gateway service, which makes the descriptions of the devices that a gateway reports.

namespace PELTELOR.ElreVia.Core.Online
{
	public interface IGatewayService
	{
		ITargetDescription2 CreateTargetDescription(IDeviceAddress address, IDeviceAddress parentAddress, uint dwTargetType, uint dwTargetId, uint dwTargetVersion, string stNodeName, string stDeviceName, string stVendorName);
	}
}
