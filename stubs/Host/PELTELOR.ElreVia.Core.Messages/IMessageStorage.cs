// Stands in for the host framework's IMessageStorage.

namespace PELTELOR.ElreVia.Core.Messages
{
	public interface IMessageStorage
	{
		void AddMessage(IMessageCategory category, IMessage message);

		void ClearMessages(IMessageCategory category);

		void RemoveMessages(IMessageCategory category, System.Predicate<IMessage> match);

		IMessage[] GetMessages(IMessageCategory category);

		IMessage[] GetMessages(IMessageCategory category, Severity severities);

		IMessageCategory[] Categories { get; }

		event MessageAddedEventHandler MessageAdded;
	}
}
