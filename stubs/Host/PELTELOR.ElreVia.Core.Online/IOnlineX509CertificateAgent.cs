// Stands in for the host framework's IOnlineX509CertificateAgent: the certificate services of a controller.
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;

namespace PELTELOR.ElreVia.Core.Online
{
	public interface IOnlineX509CertificateAgent
	{
		X509Certificate2Collection ListCerts(OnlineX509TrustLevel trustLevel, object reserved);

		IList<IOnlineX509Scenario> ListScenarios();

		X509Certificate2 UploadCert(byte[] plcThumbprint, OnlineX509TrustLevel trustLevel, object reserved);

		void DownloadCert(X509Certificate2 certificate, OnlineX509TrustLevel trustLevel, object reserved);

		void MoveCert(byte[] plcThumbprint, OnlineX509TrustLevel fromTrustLevel, OnlineX509TrustLevel toTrustLevel, object reserved1, object reserved2);

		void DeleteCert(byte[] plcThumbprint, OnlineX509TrustLevel trustLevel, bool bKeepKey, object reserved);

		ushort CreateSelfSignedCert(ushort scenarioId, uint keyLength, uint validityDays, object reserved);

		OnlineX509CertStates CheckCertOperation(ushort operationHandle, OnlineX509Operation operation, bool bWait);
	}
}
