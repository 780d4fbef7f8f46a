// Stands in for the host framework's RuntimeEncryptionSupport.

namespace PELTELOR.ElreVia.Core.Online
{
	public enum RuntimeEncryptionSupport
	{
		NotSupported,
		Supported,
		MandatoryEncryption
	}
}
