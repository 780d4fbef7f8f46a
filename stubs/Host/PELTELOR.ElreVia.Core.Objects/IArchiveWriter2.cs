// Stands in for the host framework's IArchiveWriter2.

namespace PELTELOR.ElreVia.Core.Objects
{
	public interface IArchiveWriter2 : IArchiveWriter
	{
	}
}
