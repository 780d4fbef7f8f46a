// Stands in for the host framework's IPackageEngine11.
using System;
using System.IO;
using System.Security.Cryptography.X509Certificates;

namespace PELTELOR.ElreVia.PackageManagement
{
	public interface IPackageEngine11 : IPackageEngine4
	{
		IPackage LoadManifestFromCompressedPackage(Stream stream, bool checkSchema);

		SignatureVerificationStates VerifyPackageFile(string path, out X509Certificate2 eeCert, out DateTime tsaResponseTime, out X509Certificate2 tsaCert);

		SignatureVerificationStates VerifyPackageFile(Stream stream, out X509Certificate2 eeCert, out DateTime tsaResponseTime, out X509Certificate2 tsaCert);

		void SignPackageFile(string sourcePath, string targetPath, X509Certificate2 cert, string tsaTimestampServiceUrl);

		bool Install(IPackageInstallationContext context, bool suppressReferenceInstallation, bool suppressCompleteDeferredInstallation);

		void Uninstall(IPackageInstallationContext context, bool suppressReferenceUninstallation);
	}
}
