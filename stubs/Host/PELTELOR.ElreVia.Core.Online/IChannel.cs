// Stands in for the host framework's IChannel: a communication channel to one device behind a gateway.

namespace PELTELOR.ElreVia.Core.Online
{
	public interface IChannel
	{
	}
}
