// Stands in for the host framework's IVarDeclObject2.
using System;

namespace PELTELOR.ElreVia.VarDeclObject
{
	public interface IVarDeclObject2 : IVarDeclObject
	{
		bool RemoveDeclaration(string stName);
	}
}
