// Stands in for the host framework's IOnlineManager.

using System;

namespace PELTELOR.ElreVia.Core.Online
{
	public interface IOnlineManager
	{
		event AfterApplicationLogoutEventHandler AfterApplicationLogout;

		IOnlineDevice GetOnlineDevice(Guid deviceObjectGuid);

		IOnlineDevice CreateOnlineDevice(Guid deviceObjectGuid);

		IOnlineDevice CreateOnlineDevice(string stGatewayName, IDeviceAddress deviceAddress);

		IGateway GetGateway(Guid gatewayGuid);

		IGateway[] GetGateways();

		IOnlineApplication GetApplication(Guid applicationGuid);

		event BeforeApplicationDownloadEventHandler BeforeApplicationDownload;

		event BeforeApplicationLoginEventHandler BeforeApplicationLogin;

		event AfterApplicationLoginEventHandler AfterApplicationLogin;

		event AfterDeviceLoginEventHandler AfterDeviceLogin;

		event AfterDeviceLogoutEventHandler AfterDeviceLogout;

		IOnlineVarRef CreateWatch(PELTELOR.ElreVia.Core.LanguageModel.IVarRef varRef);

		event EventHandler<OnlineEventArgs> ApplicationStateChanged;
	}
}
