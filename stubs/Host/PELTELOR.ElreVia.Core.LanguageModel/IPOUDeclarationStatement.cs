// Stands in for the host framework's IPOUDeclarationStatement.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IPOUDeclarationStatement : IStatement
	{
		string Name { get; }

		IVariableDeclarationListStatement[] DeclarationLists { get; }

		Operator Class { get; }
	}
}
