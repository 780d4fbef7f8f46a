// Stands in for the host framework's IX509UIService.
using System;
using System.Security.Cryptography.X509Certificates;

namespace PELTELOR.ElreVia.Core.Security
{
	public interface IX509UIService
	{
		void DisplayCertificateDetails(X509Certificate2 certificate, IntPtr hwndParent);
	}
}
