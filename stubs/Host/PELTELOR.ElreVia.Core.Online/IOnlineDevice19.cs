// Stands in for the host framework's IOnlineDevice19.

namespace PELTELOR.ElreVia.Core.Online
{
	public interface IOnlineDevice19 : IOnlineDevice17
	{
		void ResetLoggedOnUser();

		bool SendEchoService(bool bMaxSize, out System.TimeSpan timeResponse, out int nBytesSent);
	}
}
