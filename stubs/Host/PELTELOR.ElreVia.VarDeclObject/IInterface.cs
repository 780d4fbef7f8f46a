// Stands in for the host framework's IInterface.
using System;

namespace PELTELOR.ElreVia.VarDeclObject
{
	public interface IInterface : IVarDeclObject
	{
		string GetDeclarationSnippet();

		void Declare(IVarDeclaration varDecl);
	}
}
