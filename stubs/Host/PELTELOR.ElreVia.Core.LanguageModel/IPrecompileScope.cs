// Stands in for the host framework's IPrecompileScope.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IPrecompileScope : IScope
	{
		IIdentifierInfo[] GetAllDeclarations();
	}
}
