// Stands in for the host framework's IParser3.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IParser3 : IParser2
	{
		IStatement ParseVariableDeclarationList();
	}
}
