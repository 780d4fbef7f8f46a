// Stands in for the host framework's IGatewayClient.

namespace PELTELOR.ElreVia.Core.Online
{
	public interface IGatewayClient
	{
		IGatewayDriver[] GetGatewayDrivers();

		IGatewayConnection CreateConnection(IGatewayDriver driver, IGatewayParams parameter);
	}
}
