// Stands in for the host framework's ITypeDeclarationStatement.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface ITypeDeclarationStatement : IStatement
	{
		string Name { get; }

		IType AliasType { get; }

		IEnumDeclarationListStatement EnumDeclarationList { get; }

		IExpression InitialValue { get; }

		TypeFlags Flags { get; }
	}
}
