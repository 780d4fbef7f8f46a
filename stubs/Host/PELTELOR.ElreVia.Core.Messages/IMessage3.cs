// Stands in for the host framework's IMessage3.

namespace PELTELOR.ElreVia.Core.Messages
{
	public interface IMessage3 : IMessage2
	{
		MessageDetailsHandler DetailsHandler { get; }

		object DetailsHandlerData { get; }
	}
}
