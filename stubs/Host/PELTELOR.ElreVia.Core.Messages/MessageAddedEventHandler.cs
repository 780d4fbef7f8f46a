// Stands in for the host framework's MessageAddedEventHandler.

namespace PELTELOR.ElreVia.Core.Messages
{
	public delegate void MessageAddedEventHandler(IMessageCategory category, IMessage message);
}
