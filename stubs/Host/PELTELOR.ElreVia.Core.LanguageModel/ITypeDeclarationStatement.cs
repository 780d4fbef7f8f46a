// Stands in for the host framework's ITypeDeclarationStatement.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface ITypeDeclarationStatement : IStatement
	{
	}
}
