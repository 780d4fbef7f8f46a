// Stands in for the host framework's IGatewayConnection4.
using System;
using PELTELOR.ElreVia.Core.Online.GwClient;

namespace PELTELOR.ElreVia.Core.Online
{
	public interface IGatewayConnection4 : IGatewayConnection3
	{
		IAsyncResult BeginEnumDevices(EnumDevicesCallback deviceCallback, AsyncCallback asyncCallback, uint uiTimeoutMs, object state);

		IAsyncResult BeginResolveBlockDriverAddress(BlockDriverType blkDrvType, byte byBlkDrvFlags, byte byAddrBitLength, byte[] byAddress, uint uiTimeoutMs, EnumDevicesCallback deviceCallback, AsyncCallback asyncCallback, object state);

		IAsyncResult BeginResolveAddress(byte byAddrComponentLength, byte[] byAddress, uint uiTimeoutMs, EnumDevicesCallback deviceCallback, AsyncCallback asyncCallback, object state);

		IAsyncResult BeginConnect(AsyncCallback asyncCallback, uint uiInactivityTimeoutMs, object state);

		void SetCustomConnectionTimeout(int nTimeoutSeconds);
	}
}
