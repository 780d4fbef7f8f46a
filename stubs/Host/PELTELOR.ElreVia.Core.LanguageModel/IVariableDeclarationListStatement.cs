// Stands in for the host framework's IVariableDeclarationListStatement.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IVariableDeclarationListStatement : IStatement
	{
	}
}
