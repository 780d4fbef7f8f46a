// Stands in for the host framework's IFdtComService (the communication a DTM requests for a device).
namespace PELTELOR.ElreVia.FdtCommunicationManager
{
	public interface IFdtComService
	{
		bool ConnectRequest(object callBack, string invokeId, string fieldbusFrame);

		bool DisConnectRequest(string invokeId, string fieldbusFrame);

		bool TransactionRequest(string invokeId, string fieldbusFrame);

		void Abort(string fieldbusFrame);
	}
}
