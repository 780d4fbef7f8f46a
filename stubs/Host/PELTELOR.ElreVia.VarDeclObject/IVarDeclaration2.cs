// Stands in for the host framework's IVarDeclaration2.
using System;

namespace PELTELOR.ElreVia.VarDeclObject
{
	public interface IVarDeclaration2 : IVarDeclaration
	{
	}
}
