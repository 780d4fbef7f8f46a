// Stands in for the host framework's IArchiveWriter4.

namespace PELTELOR.ElreVia.Core.Objects
{
	public interface IArchiveWriter4 : IArchiveWriter2
	{
	}
}
