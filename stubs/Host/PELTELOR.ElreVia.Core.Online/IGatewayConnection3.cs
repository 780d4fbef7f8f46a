// Stands in for the host framework's IGatewayConnection3.
using System;
using PELTELOR.ElreVia.Core.Online.GwClient;

namespace PELTELOR.ElreVia.Core.Online
{
	public interface IGatewayConnection3 : IGatewayConnection2
	{
		void AdjustTimeout(uint uiRemainingTimeoutMs, IAsyncResult result, AdjustTimeoutUseCase usage);

		IAsyncResult BeginResolveName(string stNodeName, uint uiTimeoutMs, bool bFinishWithFirstNode, EnumDevicesCallback deviceCallback, AsyncCallback asyncCallback, object state);

		void EndResolveName(IAsyncResult asyncResult);
	}
}
