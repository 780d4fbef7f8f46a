// Stands in for the host framework's ITemporaryLoginCredentialsContext2.

namespace PELTELOR.ElreVia.Core.Online
{
	public interface ITemporaryLoginCredentialsContext2 : ITemporaryLoginCredentialsContext
	{
		bool AllowResetContextQueried { get; }
	}
}
