// Stands in for the host framework's message storage (the message view's contents): it keeps the messages added to each category.
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Messages
{
	[SystemInterface("PELTELOR.ElreVia.Core.Messages.IMessageStorage")]
	public class HostMessageStorage : IMessageStorage2
	{
		private readonly Dictionary<IMessageCategory, List<IMessage>> _messages = new Dictionary<IMessageCategory, List<IMessage>>();

		public void AddMessage(IMessageCategory category, IMessage message)
		{
			lock (_messages)
			{
				List<IMessage> list;
				if (!_messages.TryGetValue(category, out list))
					_messages[category] = list = new List<IMessage>();
				list.Add(message);
			}
			MessageAdded?.Invoke(category, message);
		}

		public event MessageAddedEventHandler MessageAdded;

		public void ClearMessages(IMessageCategory category)
		{
			lock (_messages)
				_messages.Remove(category);
			MessagesCleared?.Invoke(category);
		}

		public event MessagesClearedEventHandler MessagesCleared;

		public event System.EventHandler<MessagesRemovedEventArgs> MessagesRemoved;

		public void RemoveMessages(IMessageCategory category, System.Predicate<IMessage> match)
		{
			lock (_messages)
			{
				List<IMessage> list;
				if (_messages.TryGetValue(category, out list))
					list.RemoveAll(match);
			}
			MessagesRemoved?.Invoke(this, new MessagesRemovedEventArgs(category, match));
		}

		public IMessage[] GetMessages(IMessageCategory category)
		{
			lock (_messages)
			{
				List<IMessage> list;
				return _messages.TryGetValue(category, out list) ? list.ToArray() : new IMessage[0];
			}
		}

		public IMessage[] GetMessages(IMessageCategory category, Severity severities)
		{
			return GetMessages(category).Where(m => (m.Severity & severities) != 0).ToArray();
		}

		/// <summary>
		/// The active categories: those that hold messages.
		/// </summary>
		public IMessageCategory[] Categories
		{
			get
			{
				lock (_messages)
					return _messages.Keys.ToArray();
			}
		}
	}
}
