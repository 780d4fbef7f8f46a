// Stands in for the host framework's IOnlineManager.

namespace PELTELOR.ElreVia.Core.Online
{
	public interface IOnlineManager
	{
	}
}
