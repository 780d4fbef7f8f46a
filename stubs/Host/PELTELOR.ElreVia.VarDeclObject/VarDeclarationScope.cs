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
		VarInput = 8,
		VarOutput = 16,
		VarInOut = 32,
		VarRetain = 64,
		VarTemp = 128,
		VarStrategy = 256,
		VarGlobalInvisible = 512,
		CONST = 0x400,
		GLOBAL_VAR = 0x800,
		INIT = 0x1000
	}
}
