// Stands in for the host framework's PFASYNCCALLBACK, the completion callback of an asynchronous call into the gateway client library.

namespace PELTELOR.ElreVia
{
	public delegate void PFASYNCCALLBACK(ref Core.Online.GwClient.ASYNCRESULT pAsyncRes);
}
