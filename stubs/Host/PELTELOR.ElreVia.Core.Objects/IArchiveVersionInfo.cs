// Stands in for the host framework's IArchiveVersionInfo.

namespace PELTELOR.ElreVia.Core.Objects
{
	public interface IArchiveVersionInfo
	{
		System.Version GetTargetVersion(object obj);
	}
}
