// Stands in for the host framework's IVersionCompatibilityManager2.

namespace PELTELOR.ElreVia.VersionCompatibilityManager
{
	public interface IVersionCompatibilityManager2 : IVersionCompatibilityManager
	{
		void SetVersionUpdateFlags(VersionUpdateFlags flags);
	}
}
