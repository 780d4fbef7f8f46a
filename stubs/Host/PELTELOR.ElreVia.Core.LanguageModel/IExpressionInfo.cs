// Stands in for the host framework's IExpressionInfo.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IExpressionInfo
	{
		IExpression Expression { get; }

		IType Type { get; }
	}
}
