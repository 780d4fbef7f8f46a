// Stands in for the host framework's IProvideCredentialsArgs.

namespace PELTELOR.ElreVia.Core.Online
{
	public interface IProvideCredentialsArgs
	{
		CredentialsType SupportedCredentialTypes { get; }

		UserPasswordCredentials Credentials { get; set; }
	}
}
