// Stands in for the host framework's CodegeneratorProperties.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public enum CodegeneratorProperties
	{
		ALWAYS_C_CALLING_CONVENTION,
		ActivateException,
		CGPROP_DESTINATIONISSECONDOP,
		CGPROP_SUPPORTS_64_BIT,
		FBIsCall,
		ForceStartupCodeRelocation,
		K_HAS_64BIT_CONSTANTS,
		K_HAS_LDCON16,
		K_IMPLICIT_CONSTANT_ALIGNMENT_4,
		K_WSTRING_VAR_AREA_ALIGNMENT_4,
		NoIECInTasks,
		NoIncAddressCalculation,
		SUPPORTS_DIRECT_CALL,
		UseCleanPointerLoad,
		CGP_NO_SYMBOL,
		CGP_REGISTERARGLINKAGE
	}
}
