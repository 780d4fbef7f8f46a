// Stands in for the host framework's ITlsCommunicationValidator3.

namespace PELTELOR.ElreVia.Core.Security
{
	public interface ITlsCommunicationValidator3
	{
		void UnregisterTrustInterceptor(ITlsCommunicationTrustInterceptor interceptor);
	}
}
