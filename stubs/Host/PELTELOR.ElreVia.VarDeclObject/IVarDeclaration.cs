// Stands in for the host framework's IVarDeclaration.
using System;

namespace PELTELOR.ElreVia.VarDeclObject
{
	public interface IVarDeclaration
	{
		string Address { get; }

		string Comment { get; }

		VarDeclarationFlags Flags { get; }

		string InitValue { get; }

		string Name { get; }

		VarDeclarationScope Scope { get; }

		string Type { get; }
	}
}
