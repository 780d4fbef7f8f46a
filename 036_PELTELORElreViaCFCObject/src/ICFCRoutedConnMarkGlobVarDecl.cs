using System;

namespace PELTELOR.ElreVia.CFCObject
{
	public interface ICFCRoutedConnMarkGlobVarDecl
	{
		string ConnMarkName { get; }
		string Name { get; }
		string QualifiedName { get; }
		string Qualifier { get; }
		string Type { get; }
	}
}
