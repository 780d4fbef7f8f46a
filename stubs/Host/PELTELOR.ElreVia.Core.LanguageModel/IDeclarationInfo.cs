// Stands in for the host framework's IDeclarationInfo.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IDeclarationInfo
	{
		ICompiledType DerivedType { get; }
	}
}
