// Stands in for the host framework's IX509CustomCertificate: a certificate read from a controller.

namespace PELTELOR.ElreVia.Core.Security
{
	public interface IX509CustomCertificate
	{
		byte[] AccessPlcThumbprint();
	}
}
