// Stands in for the host framework's VarDeclarationScope.
using System;

namespace PELTELOR.ElreVia.VarDeclObject
{
	[Flags]
	public enum VarDeclarationScope
	{
		Local = 1,
		Global = 2,
		TaskLocal = 4,
	}
}
