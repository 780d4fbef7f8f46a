// Stands in for the host framework's compiled types: a type of the given class, as the host's compiler would give it.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public class HostCompiledType : ICompiledType
	{
		public HostCompiledType(TypeClass typeClass)
		{
			Class = typeClass;
		}

		/// <summary>
		/// A user-defined type (a function block or structure) of that name.
		/// </summary>
		public HostCompiledType(string stName) : this(TypeClass.T_USERDEF)
		{
			Name = stName;
		}

		public string Name { get; }

		public TypeClass Class { get; }

		/// <summary>
		/// A basic type is its own base type.
		/// </summary>
		public IType BaseType => this;

		public ICompiledType DeRefType => null;

		public bool IsInteger => new HostTypeInfo().IsInteger(Class);

		/// <summary>
		/// The size in bytes of a basic type (a STRING of the default length 80 with its terminator); 0 for other types.
		/// </summary>
		public int Size(IScope scope) => (int)Class < s_sizes.Length ? s_sizes[(int)Class] : 0;

		private static readonly string[] s_names = { "NONE", "VOID", "BOOL", "BIT", "BYTE", "WORD", "DWORD", "LWORD", "SINT", "INT", "DINT", "LINT", "USINT", "UINT", "UDINT", "ULINT", "REAL", "LREAL", "STRING", "WSTRING", "TIME", "TOD", "DATE", "DT", "LTIME", "LTOD", "LDATE", "LDT" };

		private static readonly int[] s_sizes = { 0, 0, 1, 1, 1, 2, 4, 8, 1, 2, 4, 8, 1, 2, 4, 8, 4, 8, 81, 162, 4, 4, 4, 4, 8, 8, 8, 8 };

		/// <summary>
		/// The basic type of the IEC name (as WORD), or of a basic type class's name as the stand-in's TypeClass gives it (as TypeInt16); a
		/// safety type (as SAFEINT) has the class of the type it makes safe; null for any other name.
		/// </summary>
		public static HostCompiledType FromName(string stName)
		{
			if (stName.StartsWith("SAFE", System.StringComparison.OrdinalIgnoreCase) && stName.Length > 4)
				stName = stName.Substring(4);
			int nIndex = System.Array.FindIndex(s_names, name => string.Equals(name, stName, System.StringComparison.OrdinalIgnoreCase));
			TypeClass typeClass;
			if (nIndex < 0 && !char.IsDigit(stName[0]) && System.Enum.TryParse(stName, true, out typeClass) && (int)typeClass < s_names.Length)
				nIndex = (int)typeClass;
			return nIndex > 1 ? new HostCompiledType((TypeClass)nIndex) : null;
		}

		/// <summary>
		/// The IEC name of a basic type (as WORD) or of a user-defined type; other types by their class.
		/// </summary>
		public override string ToString() => Name ?? ((int)Class < s_names.Length ? s_names[(int)Class] : Class.ToString());
	}
}
