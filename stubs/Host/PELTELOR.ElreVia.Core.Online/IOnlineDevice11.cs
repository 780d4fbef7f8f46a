// Stands in for the host framework's IOnlineDevice11.

namespace PELTELOR.ElreVia.Core.Online
{
	public interface IOnlineDevice11 : IOnlineDevice10
	{
		void ForceDisconnect();
	}
}
