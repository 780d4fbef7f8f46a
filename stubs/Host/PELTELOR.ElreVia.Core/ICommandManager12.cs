// Stands in for the host framework's ICommandManager12.

namespace PELTELOR.ElreVia.Core
{
	public interface ICommandManager12 : ICommandManager11
	{
	}
}
