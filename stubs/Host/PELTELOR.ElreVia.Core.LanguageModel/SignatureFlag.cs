// Stands in for the host framework's SignatureFlag.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public enum SignatureFlag
	{
		ALLOWBREAKPOINT,
		InterfaceUnion,
		Enum,
	}
}
