// Stands in for the host framework's IFdtComServiceCallback (a DTM's communication channel that receives the replies).
namespace PELTELOR.ElreVia.FdtCommunicationManager
{
	public interface IFdtComServiceCallback
	{
		void ConnectResponse(string invokeId, string response);

		void DisconnectResponse(string invokeId, string response);

		void TransactionResponse(string invokeId, string response);

		void TransactionAbort(string communicationReference);
	}
}
