// Stands in for the host framework's ITlsCommunicationTrustInterceptor.
using System.Security.Cryptography.X509Certificates;

namespace PELTELOR.ElreVia.Core.Security
{
	public interface ITlsCommunicationTrustInterceptor
	{
		bool TrustsCertificate(X509Certificate2 certificate, X509Chain chain, string stNodeName);
	}
}
