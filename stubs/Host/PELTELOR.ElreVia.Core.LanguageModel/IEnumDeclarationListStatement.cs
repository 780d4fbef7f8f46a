// Stands in for the host framework's IEnumDeclarationListStatement.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IEnumDeclarationListStatement : IStatement
	{
		ICollection<IEnumDeclarationStatement> Enumerations { get; }
	}
}
