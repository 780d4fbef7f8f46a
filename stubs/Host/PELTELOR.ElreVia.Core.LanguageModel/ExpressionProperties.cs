// Stands in for the host framework's ExpressionProperties.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public enum ExpressionProperties
	{
		EXPRPROP_USED_EXPR_IS_RESULT_OF_SUBEXPR
	}
}
