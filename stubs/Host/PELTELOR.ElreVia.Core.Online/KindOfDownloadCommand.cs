// Stands in for the host framework's KindOfDownloadCommand.

namespace PELTELOR.ElreVia.Core.Online
{
	public enum KindOfDownloadCommand
	{
		Create,
		OnlineChange,
	}
}
