// Stands in for the host framework's IFdtComService2.
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.FdtCommunicationManager
{
	public interface IFdtComService2 : IFdtComService
	{
		bool ConnectRequest(object callBack, string invokeId, string fieldbusFrame, IOnlineDevice masterDevice);
	}
}
