// Stands in for the host framework's MessagesClearedEventHandler.

namespace PELTELOR.ElreVia.Core.Messages
{
	public delegate void MessagesClearedEventHandler(IMessageCategory category);
}
