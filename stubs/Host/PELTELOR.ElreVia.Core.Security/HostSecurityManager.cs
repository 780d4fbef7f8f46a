// Stands in for the host framework's security manager: the system instance of ISecurityManager; its certificate provider checks certificates by their validity period.
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Security
{
	[SystemInterface("PELTELOR.ElreVia.Core.Security.ISecurityManager")]
	public class HostSecurityManager : ISecurityManager3
	{
		private readonly IX509CertificateProvider _x509CertificateProvider = new HostX509CertificateProvider();

		public IX509CertificateProvider X509CertificateProvider
		{
			get { return _x509CertificateProvider; }
		}
	}
}
