// Stands in for the host framework's X509 certificate provider: it checks that each certificate is valid at the given time.
using System;
using System.Security.Cryptography.X509Certificates;

namespace PELTELOR.ElreVia.Core.Security
{
	public class HostX509CertificateProvider : IX509CertificateProvider
	{
		public void ValidateCertificates(X509UseCase useCase, X509Certificate2Collection certificates, DateTime validationTime)
		{
			foreach (X509Certificate2 certificate in certificates)
			{
				if (validationTime < certificate.NotBefore || validationTime > certificate.NotAfter)
					throw new X509UsageException(string.Format("The certificate '{0}' is not valid at {1} for {2}.", certificate.Subject, validationTime, useCase));
			}
		}
	}
}
