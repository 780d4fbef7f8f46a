// Stands in for the host framework's IArchivable2.

namespace PELTELOR.ElreVia.Core.Objects
{
	public interface IArchivable2 : IArchivable
	{
	}
}
