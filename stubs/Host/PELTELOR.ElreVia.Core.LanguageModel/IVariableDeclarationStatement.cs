// Stands in for the host framework's IVariableDeclarationStatement.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IVariableDeclarationStatement : IStatement
	{
		IExpression[] VariableNames { get; }

		IExpression InitializationExpression { get; }

		IExpression AddressLocation { get; }

		IType DeclaredType { get; }
	}
}
