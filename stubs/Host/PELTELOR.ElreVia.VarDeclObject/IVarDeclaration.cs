// Stands in for the host framework's IVarDeclaration.
using System;

namespace PELTELOR.ElreVia.VarDeclObject
{
	public interface IVarDeclaration
	{
		string Address { get; set; }

		string Comment { get; set; }

		VarDeclarationFlags Flags { get; set; }

		string InitValue { get; set; }

		string Name { get; set; }

		VarDeclarationScope Scope { get; }

		string Type { get; set; }
	}
}
