// Stands in for the host framework's IEnumDeclarationStatement.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IEnumDeclarationStatement : IStatement
	{
		string Name { get; }

		IExpression Value { get; }
	}
}
