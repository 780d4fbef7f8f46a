// Stands in for the host framework's ILibraryPlaceholderResolution.
using PELTELOR.ElreVia.Core.TargetSettings;

namespace PELTELOR.ElreVia.LibManObject
{
	public interface ILibraryPlaceholderResolution
	{
		string ResolvePlaceholder(ITargetSettings targetSettings, string stPlaceholder, string stLibRef, out string stMessage);
	}
}
