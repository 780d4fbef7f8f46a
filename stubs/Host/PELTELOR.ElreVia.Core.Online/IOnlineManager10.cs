// Stands in for the host framework's IOnlineManager10.
using System;

namespace PELTELOR.ElreVia.Core.Online
{
	public interface IOnlineManager10 : IOnlineManager9
	{
		IOnlineVarRef CreateWatch(PELTELOR.ElreVia.Core.LanguageModel.IVarRef varRef);

		IGatewayDriver[] GetGatewayDrivers();

		IGatewayDriver GetGatewayDriver(Guid driverGuid);

		IGateway AddGateway(string stName, Guid driverGuid, IGatewayParams parameters);

		IGateway AddGateway(string stName, Guid gatewayGuid, Guid driverGuid, IGatewayParams parameters);

		void RemoveGateway(Guid gatewayGuid);

		IDisposable SetTemporaryLoginCredentialsContext(ITemporaryLoginCredentialsContext context);
	}
}
