// Stands in for the host framework's IProvideCredentialsArgs2.

namespace PELTELOR.ElreVia.Core.Online
{
	public interface IProvideCredentialsArgs2 : IProvideCredentialsArgs
	{
		CredentialSourceKind PermittedSourceKinds { get; }
	}
}
