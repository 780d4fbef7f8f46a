// Stands in for the host framework's IEnumDeclarationListStatement.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IEnumDeclarationListStatement : IStatement
	{
	}
}
