// Stands in for the host framework's IVariableDeclarationList.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IVariableDeclarationList
	{
	}
}
