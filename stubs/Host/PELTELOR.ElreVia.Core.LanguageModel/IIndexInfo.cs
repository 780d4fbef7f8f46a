// Stands in for the host framework's IIndexInfo.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IIndexInfo
	{
		int BaseSize { get; }
		IExpression IndexExpression { get; }
	}
}
