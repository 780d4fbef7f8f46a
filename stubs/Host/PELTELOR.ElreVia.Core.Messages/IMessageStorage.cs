// Stands in for the host framework's IMessageStorage.

namespace PELTELOR.ElreVia.Core.Messages
{
	public interface IMessageStorage
	{
	}
}
