// Stands in for the host framework's ICodeAdapter6.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface ICodeAdapter6 : ICodeAdapter5
	{
		object GetExpressionProperty(ExpressionProperties property, IExpression expr);
		bool GenerateExceptionInfo(ISignature signature);
	}
}
