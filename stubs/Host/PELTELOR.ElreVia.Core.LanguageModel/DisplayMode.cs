// Stands in for the host framework's DisplayMode.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public enum DisplayMode
	{
		Decimal,
		None,
		Binary,
		Hexadecimal,
		Hex = Hexadecimal,
		HexadecimalIEC, GloballyQualified, BaseDependentConstants, CurrentInputDisplayMode, InternalRepresentation, KeepFormat, Minimal, Text
	}
}
