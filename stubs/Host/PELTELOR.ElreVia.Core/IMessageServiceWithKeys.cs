// Stands in for the host framework's IMessageServiceWithKeys.

namespace PELTELOR.ElreVia.Core
{
	public interface IMessageServiceWithKeys
	{
	}
}
