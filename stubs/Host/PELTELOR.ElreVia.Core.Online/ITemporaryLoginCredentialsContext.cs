// Stands in for the host framework's ITemporaryLoginCredentialsContext.

namespace PELTELOR.ElreVia.Core.Online
{
	public interface ITemporaryLoginCredentialsContext
	{
		CredentialSourceKind PermittedSourceKindsForFallback { get; }

		bool QueryForCredentials(object sender, IProvideCredentialsArgs args);
	}
}
