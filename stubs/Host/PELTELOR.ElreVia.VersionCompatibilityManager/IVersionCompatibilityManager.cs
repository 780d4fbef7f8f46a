// Stands in for the host framework's IVersionCompatibilityManager.

namespace PELTELOR.ElreVia.VersionCompatibilityManager
{
	public interface IVersionCompatibilityManager
	{
		void CheckVersioning(int nProjectHandle);

		void SetVersionSelectionMode(VersionSelectionMode mode);
	}
}
