// Stands in for the host framework's OnlineX509Operation.

namespace PELTELOR.ElreVia.Core.Online
{
	public enum OnlineX509Operation
	{
		CertCreateSelfSigned,
		Create = CertCreateSelfSigned
	}
}
