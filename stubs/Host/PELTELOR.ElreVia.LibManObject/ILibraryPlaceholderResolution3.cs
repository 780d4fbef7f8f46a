// Stands in for the host framework's ILibraryPlaceholderResolution3.
namespace PELTELOR.ElreVia.LibManObject
{
	public interface ILibraryPlaceholderResolution3 : ILibraryPlaceholderResolution
	{
		string ResolvePlaceholder(PELTELOR.ElreVia.Core.TargetSettings.ITargetSettings targetSettings, System.Guid applicationGuid, string stPlaceholder, string stLibRef, bool bConsiderAlternativeTarget, out string stMessage, out string stAlternativeTargetId, out bool bUseAlternative);
	}
}
