// Stands in for the host framework's MessageDetailsHandler.

namespace PELTELOR.ElreVia.Core.Messages
{
	public delegate void MessageDetailsHandler(IMessage message, object data);
}
