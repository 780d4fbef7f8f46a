// Stands in for the host framework's IArchivable.

namespace PELTELOR.ElreVia.Core.Objects
{
	public interface IArchivable
	{
	}
}
