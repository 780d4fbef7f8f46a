/*
 * A variable declaration that also exposes a connection mark name, its qualifier and its qualified
 * name, all read-only.
 */
using System;

namespace PELTELOR.ElreVia.CFCObject
{
	public interface ICFCRoutedConnMarkGlobVarDecl : PELTELOR.ElreVia.VarDeclObject.IVarDeclaration
	{
		string ConnMarkName { get; }
		string QualifiedName { get; }
		string Qualifier { get; }
	}
}
