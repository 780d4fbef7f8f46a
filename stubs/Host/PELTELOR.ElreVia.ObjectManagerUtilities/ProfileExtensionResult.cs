// Stands in for the host framework's ProfileExtensionResult.

namespace PELTELOR.ElreVia.ObjectManagerUtilities
{
	public enum ProfileExtensionResult
	{
		Cancel, Continue, IgnoreMissingTypes
	}
}
