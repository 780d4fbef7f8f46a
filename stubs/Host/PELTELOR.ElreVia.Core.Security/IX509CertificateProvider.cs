// Stands in for the host framework's IX509CertificateProvider.
using System;
using System.Security.Cryptography.X509Certificates;

namespace PELTELOR.ElreVia.Core.Security
{
	public interface IX509CertificateProvider
	{
		void ValidateCertificates(X509UseCase useCase, X509Certificate2Collection certificates, DateTime validationTime);
	}
}
