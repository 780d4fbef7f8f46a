// Stands in for the host framework's IFdtAsyncService (sends fieldbus services to a device through its online device).
using System;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.FdtCommunicationManager
{
	public interface IFdtAsyncService
	{
		IFdtService CreateService(uint uiBusType, uint uiNetworkId, Guid guidInvokeId, FdtServiceTypes eType, FdtServiceWriter writer, FdtServiceReader reader, AsyncCallback callback);

		IAsyncResult SendAsyncService(IOnlineDevice onlineDevice, IFdtService service);

		void CloseService();
	}
}
