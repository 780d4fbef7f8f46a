// Stands in for the host framework's IOnlineApplication19.

namespace PELTELOR.ElreVia.Core.Online
{
	public interface IOnlineApplication19 : IOnlineApplication13
	{
		bool DoUpDateCurrentPositionInRunState { get; set; }
	}
}
