// Stands in for the host framework's OnlineChangeOption.

namespace PELTELOR.ElreVia.Core.Online
{
	public enum OnlineChangeOption
	{
		Never, Try, Force
	}
}
