// Stands in for the host framework's IOnlineManager5.

namespace PELTELOR.ElreVia.Core.Online
{
	public interface IOnlineManager5 : IOnlineManager3
	{
	}
}
