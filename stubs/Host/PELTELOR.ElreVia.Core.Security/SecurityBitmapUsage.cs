// Stands in for the host framework's SecurityBitmapUsage: the images that the X509 UI service serves.

namespace PELTELOR.ElreVia.Core.Security
{
	public enum SecurityBitmapUsage
	{
		Export,
		Remove,
		LockedKeys,
		LockOpenDownload,
		DeviceMemory,
		Certificate,
		CertPrivateKeyValid,
		CertPrivateKeyMissing,
		CertNotAvailable
	}
}
