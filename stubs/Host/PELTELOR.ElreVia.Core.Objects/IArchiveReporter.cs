// Stands in for the host framework's IArchiveReporter.

namespace PELTELOR.ElreVia.Core.Objects
{
	public interface IArchiveReporter
	{
	}
}
