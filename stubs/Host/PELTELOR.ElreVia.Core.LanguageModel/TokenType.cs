// Stands in for the host framework's TokenType.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public enum TokenType
	{
		None,
		Comment
	}
}
