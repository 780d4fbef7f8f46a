// Stands in for the host framework's MessagesRemovedEventArgs.
using System;

namespace PELTELOR.ElreVia.Core.Messages
{
	public class MessagesRemovedEventArgs : EventArgs
	{
		private readonly Predicate<IMessage> _match;

		public MessagesRemovedEventArgs(IMessageCategory category, Predicate<IMessage> match)
		{
			Category = category;
			_match = match;
		}

		public IMessageCategory Category { get; }

		/// <summary>
		/// Whether the message is one of those removed.
		/// </summary>
		public bool Match(IMessage message)
		{
			return _match(message);
		}
	}
}
