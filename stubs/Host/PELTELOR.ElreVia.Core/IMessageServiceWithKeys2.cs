// Stands in for the host framework's IMessageServiceWithKeys2.

namespace PELTELOR.ElreVia.Core
{
	public interface IMessageServiceWithKeys2 : IMessageServiceWithKeys
	{
		void Warning(string stMessage, string stMessageKey, params object[] messageArguments);
	}
}
