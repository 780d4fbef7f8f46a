// Stands in for the host framework's type information service (the language model manager's TypeInfo).

namespace PELTELOR.ElreVia.Core.LanguageModel
{
	public class HostTypeInfo : ITypeInfo, ITypeInfo3
	{
		/// <summary>
		/// True for the signed and unsigned integer classes and the bit strings.
		/// </summary>
		public bool IsInteger(TypeClass typeClass)
		{
			switch (typeClass)
			{
				case TypeClass.T_BYTE:
				case TypeClass.T_WORD:
				case TypeClass.T_DWORD:
				case TypeClass.T_LWORD:
				case TypeClass.T_SINT:
				case TypeClass.T_INT:
				case TypeClass.T_DINT:
				case TypeClass.T_LINT:
				case TypeClass.T_USINT:
				case TypeClass.T_UINT:
				case TypeClass.T_UDINT:
				case TypeClass.T_ULINT:
				case TypeClass.AnyInt:
					return true;
				default:
					return false;
			}
		}
	

		public bool IsReal(TypeClass typeClass)
		{
			return typeClass == TypeClass.T_REAL || typeClass == TypeClass.T_LREAL;
		}

		public bool IsNumber(TypeClass typeClass)
		{
			return IsInteger(typeClass) || IsReal(typeClass);
		}

		public bool IsBoolean(TypeClass typeClass)
		{
			return typeClass == TypeClass.T_BOOL || typeClass == TypeClass.T_BIT;
		}

		/// <summary>
		/// True for the signed integer classes and the real numbers.
		/// </summary>
		public bool IsSigned(TypeClass typeClass)
		{
			switch (typeClass)
			{
				case TypeClass.T_SINT:
				case TypeClass.T_INT:
				case TypeClass.T_DINT:
				case TypeClass.T_LINT:
					return true;
				default:
					return IsReal(typeClass);
			}
		}
	}
}
