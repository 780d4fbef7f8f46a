// Stands in for the host framework's IOnlineVarRef3.

namespace PELTELOR.ElreVia.Core.Online
{
	public interface IOnlineVarRef3 : IOnlineVarRef2
	{

	}
}
