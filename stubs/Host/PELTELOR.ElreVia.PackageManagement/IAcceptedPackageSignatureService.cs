// Stands in for the host framework's IAcceptedPackageSignatureService.
using System;
using System.IO;
using System.Security.Cryptography.X509Certificates;

namespace PELTELOR.ElreVia.PackageManagement
{
	public interface IAcceptedPackageSignatureService
	{
		IAcceptedPackageSignature[] DeserializeArray(Stream stream);

		bool Compare(IAcceptedPackageSignature acceptedPackageSignature, SignatureVerificationStates state, X509Certificate2 eeCert, DateTime tsaResponseTime, X509Certificate2 tsaCert);
	}
}
