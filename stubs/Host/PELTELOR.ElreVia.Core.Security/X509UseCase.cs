// Stands in for the host framework's X509UseCase: what a certificate is used for.

namespace PELTELOR.ElreVia.Core.Security
{
	public enum X509UseCase
	{
		ApplicationConnection,
		DownloadPassword
	}
}
