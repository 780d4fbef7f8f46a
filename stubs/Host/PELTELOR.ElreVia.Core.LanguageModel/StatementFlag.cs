// Stands in for the host framework's StatementFlag.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public enum StatementFlag
	{
		Excluded,
		SourceBased
	}
}
