// Stands in for the host framework's IGatewayConnection2.
using System;
using PELTELOR.ElreVia.Core.Online.GwClient;

namespace PELTELOR.ElreVia.Core.Online
{
	public interface IGatewayConnection2 : IGatewayConnection
	{
		IAsyncResult BeginResolveBlockDriverAddress(BlockDriverType blkDrvType, byte byBlkDrvFlags, byte byAddrBitLength, byte[] byAddress, EnumDevicesCallback deviceCallback, AsyncCallback asyncCallback, object state);

		void EndResolveBlockDriverAddress(IAsyncResult asyncResult);

		IAsyncResult BeginResolveAddress(byte byAddrComponentLength, byte[] byAddress, EnumDevicesCallback deviceCallback, AsyncCallback asyncCallback, object state);

		void EndResolveAddress(IAsyncResult asyncResult);
	}
}
