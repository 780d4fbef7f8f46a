// Stands in for the host framework's IOnlineVarRef2.

namespace PELTELOR.ElreVia.Core.Online
{
	public interface IOnlineVarRef2 : IOnlineVarRef
	{
		object Tag { get; set; }
	}
}
