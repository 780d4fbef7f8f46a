// Stands in for the host framework's OnlineX509TrustLevel: the certificate stores of a controller.

namespace PELTELOR.ElreVia.Core.Online
{
	public enum OnlineX509TrustLevel
	{
		TrustLevelNothing,
		TrustLevelPlcOwn,
		TrustLevelPlcTrusted,
		TrustLevelPlcUntrusted,
		TrustLevelPlcQuarantine,
		AnchorPlcCert
	}
}
