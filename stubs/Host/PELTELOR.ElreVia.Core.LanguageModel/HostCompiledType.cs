// Stands in for the host framework's compiled types: a type of the given class, as the host's compiler would give it.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public class HostCompiledType : ICompiledType
	{
		public HostCompiledType(TypeClass typeClass)
		{
			Class = typeClass;
		}

		public TypeClass Class { get; }

		/// <summary>
		/// A basic type is its own base type.
		/// </summary>
		public IType BaseType => this;

		public ICompiledType DeRefType => null;

		public bool IsInteger => new HostTypeInfo().IsInteger(Class);

		public int Size(IScope scope) => 0;

		private static readonly string[] s_names = { "NONE", "VOID", "BOOL", "BIT", "BYTE", "WORD", "DWORD", "LWORD", "SINT", "INT", "DINT", "LINT", "USINT", "UINT", "UDINT", "ULINT", "REAL", "LREAL", "STRING", "WSTRING", "TIME", "TOD", "DATE", "DT", "LTIME", "LTOD", "LDATE", "LDT" };

		/// <summary>
		/// The IEC name of a basic type (as WORD); other types by their class.
		/// </summary>
		public override string ToString() => (int)Class < s_names.Length ? s_names[(int)Class] : Class.ToString();
	}
}
