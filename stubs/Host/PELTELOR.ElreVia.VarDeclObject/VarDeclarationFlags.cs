// Stands in for the host framework's VarDeclarationFlags.
using System;

namespace PELTELOR.ElreVia.VarDeclObject
{
	[Flags]
	public enum VarDeclarationFlags
	{
		None = 0,
		Public = 1,
		Protected = 2,
		Internal = 4,
		Null = 0x8
	}
}
