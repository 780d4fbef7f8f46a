// Stands in for the host framework's IOnlineManager8.

namespace PELTELOR.ElreVia.Core.Online
{
	public interface IOnlineManager8 : IOnlineManager
	{
	}
}
