// Stands in for the host framework's IOnlineDevice9.

namespace PELTELOR.ElreVia.Core.Online
{
	public interface IOnlineDevice9 : IOnlineDevice8
	{
		IPLCShellServiceHandler CreatePLCShellServiceHandler();
	}
}
