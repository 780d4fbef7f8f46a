// Stands in for the host framework's PlaceholderResolutionManager: it holds the version compatibility manager it was made for.
using PELTELOR.ElreVia.VersionCompatibilityManager;

namespace PELTELOR.ElreVia.PackageManagement
{
	public class PlaceholderResolutionManager
	{
		public PlaceholderResolutionManager(IVersionCompatibilityManager manager)
		{
			Manager = manager;
		}

		public IVersionCompatibilityManager Manager { get; }
	}
}
