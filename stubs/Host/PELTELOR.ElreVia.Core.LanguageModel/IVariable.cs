// Stands in for the host framework's IVariable.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public interface IVariable
	{
		string OrgName { get; }

		IType OriginalType { get; }

		IDirectVariable Address { get; }

		bool GetFlag(VarFlag flag);

		ICompiledType CompiledType { get; }

		IDataLocation DataLocation { get; }

		bool HasAttribute(string stAttribute);

		string GetAttributeValue(string stAttribute);

		ICompiledType Type { get; }
		string Name { get; }
		IExpression Initial { get; }

		string[] Attributes { get; }

		string Comment { get; }

		ISourcePosition SourcePosition { get; }

		int Id { get; }

		ICrossReference[] CrossReferences { get; }
	}
}
