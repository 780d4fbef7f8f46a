// Stands in for the host framework's IMessageStorage2.
using System;

namespace PELTELOR.ElreVia.Core.Messages
{
	public interface IMessageStorage2 : IMessageStorage
	{
		event MessagesClearedEventHandler MessagesCleared;

		event EventHandler<MessagesRemovedEventArgs> MessagesRemoved;
	}
}
