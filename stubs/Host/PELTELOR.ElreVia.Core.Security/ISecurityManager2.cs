// Stands in for the host framework's ISecurityManager2.

namespace PELTELOR.ElreVia.Core.Security
{
	public interface ISecurityManager2 : ISecurityManager
	{
		IX509CertificateProvider X509CertificateProvider { get; }
	}
}
