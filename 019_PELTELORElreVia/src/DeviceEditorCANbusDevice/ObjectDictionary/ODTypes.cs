/*
 * Extension and parse helpers translate CANopen object dictionary enums into other forms. Data
 * types become IEC type classes, IEC type names, byte sizes and a PDO-mapping flag, and access and
 * object types are converted to and from their EDS text. GetIECType goes through GetTypeClass, so
 * the two must stay in step. The other helpers are independent switches, and the parse methods
 * throw on text they do not know.
 */
using System;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.ObjectDictionary
{
	public static class DataTypesExtension
	{
		/// <summary>
		/// Only boolean, domain and the three string types are refused; every other value,
		/// including ones not listed in any switch, counts as mappable.
		/// </summary>
		public static bool IsPDOMappingCompatible(this DataTypes dt)
		{
			switch (dt)
			{
				case DataTypes.BOOLEAN:
				case DataTypes.DOMAIN:
				case DataTypes.UNICODE_STRING:
				case DataTypes.VISIBLE_STRING:
				case DataTypes.OCTET_STRING:  
					return false;
			}

			return true;
		}

		/// <summary>
		/// Maps through GetTypeClass, e.g. UNSIGNED16 -&gt; T_UINT -&gt; "std:UINT"; classes
		/// without a case here, such as the T_TIME that TIME_OF_DAY and TIME_DIFFERENCE yield,
		/// return an empty string.
		/// </summary>
		public static string GetIECType(this DataTypes dt)
		{
			switch (GetTypeClass(dt))
			{
				case TypeClass.T_BOOL:
					return "std:BOOL";
				case TypeClass.T_BIT:
					return "std:BIT";
				case TypeClass.T_SINT:
					return "std:SINT";
				case TypeClass.T_INT:
					return "std:INT";
				case TypeClass.T_DINT:
					return "std:DINT";
				case TypeClass.T_USINT:
					return "std:USINT";
				case TypeClass.T_UINT:
					return "std:UINT";
				case TypeClass.T_UDINT:
					return "std:UDINT";
				case TypeClass.T_ULINT:
					return "std:ULINT";
				case TypeClass.T_REAL:
					return "std:REAL";
				case TypeClass.T_LREAL:
					return "std:LREAL";
				case TypeClass.T_LINT:
					return "std:LINT";
				case TypeClass.T_LWORD:
					return "std:LWORD";
				case TypeClass.T_TIMEOFDAY:
					return "std:TIME_OF_DAY";
				case TypeClass.T_STRING:
					return "std:STRING";
				case TypeClass.T_WSTRING:
					return "std:WSTRING";
			}

			return string.Empty;
		}

		/// <summary>
		/// For each listed type the first element equals what GetTypeClass returns, and the second,
		/// where present, is the bit-string class of the same width (BYTE, WORD, DWORD, LWORD).
		/// Unlisted types, including OCTET_STRING and UNICODE_STRING, get a one-element array
		/// holding None, never an empty array.
		/// </summary>
		public static TypeClass[] GetCompatibleTypeClass(this DataTypes dt)
		{
			switch (dt)
			{
				case DataTypes.BOOLEAN:
					return new TypeClass[]{ TypeClass.T_BOOL, TypeClass.T_USINT, TypeClass.T_BYTE};
				case DataTypes.INTEGER8:
					return new TypeClass[]{ TypeClass.T_SINT, TypeClass.T_BYTE};
				case DataTypes.INTEGER16:
					return new TypeClass[] { TypeClass.T_INT, TypeClass.T_WORD }; 
				case DataTypes.INTEGER32:
					return new TypeClass[] { TypeClass.T_DINT, TypeClass.T_DWORD };
				case DataTypes.UNSIGNED8:
					return new TypeClass[] { TypeClass.T_USINT, TypeClass.T_BYTE };
				case DataTypes.UNSIGNED16:
					return new TypeClass[] { TypeClass.T_UINT, TypeClass.T_WORD };
				case DataTypes.UNSIGNED32:
					return new TypeClass[] { TypeClass.T_UDINT, TypeClass.T_DWORD };
				case DataTypes.REAL32:
					return new TypeClass[] { TypeClass.T_REAL, TypeClass.T_DWORD };
				case DataTypes.VISIBLE_STRING:
					return new TypeClass[] { TypeClass.T_STRING  };
				case DataTypes.INTEGER24:
					return new TypeClass[] { TypeClass.T_DINT, TypeClass.T_DWORD };
				case DataTypes.REAL64:
					return new TypeClass[] { TypeClass.T_LREAL, TypeClass.T_LWORD };
				//At the moment we don't have 40-48-56-64 Bit SIGNED integers, but later they will probably exist.
				//Until then we treat them as 64 Bit signed Integers
				case DataTypes.INTEGER40:
					return new TypeClass[] { TypeClass.T_LINT, TypeClass.T_LWORD };
				case DataTypes.INTEGER48:
					return new TypeClass[] { TypeClass.T_LINT, TypeClass.T_LWORD };
				case DataTypes.INTEGER56:
					return new TypeClass[] { TypeClass.T_LINT, TypeClass.T_LWORD };
				case DataTypes.INTEGER64:
					return new TypeClass[] { TypeClass.T_LINT, TypeClass.T_LWORD };
				//At the moment we don't have 24-40-48-56-64 Bit UNSIGNED integers, but later they will probably exist.
				//Until then we treat them as 32/64 Bit unsigned Integers
				case DataTypes.UNSIGNED24:
					// UNSIGNED24 widens to 32 bits and UNSIGNED40 to UNSIGNED56 to 64 bits,
					// matching GetTypeClass and the sizes in GetDataTypeSize.
					return new TypeClass[] { TypeClass.T_UDINT, TypeClass.T_DWORD };
				case DataTypes.UNSIGNED40:
					return new TypeClass[] { TypeClass.T_ULINT, TypeClass.T_LWORD };
				case DataTypes.UNSIGNED48:
					return new TypeClass[] { TypeClass.T_ULINT, TypeClass.T_LWORD };
				case DataTypes.UNSIGNED56:
					return new TypeClass[] { TypeClass.T_ULINT, TypeClass.T_LWORD };
				case DataTypes.UNSIGNED64:
					return new TypeClass[] { TypeClass.T_ULINT, TypeClass.T_LWORD };

				default:
					return new TypeClass[] { TypeClass.None };
			}

		}

		/// <summary>
		/// Odd widths widen to the next class: INTEGER24 -&gt; T_DINT, INTEGER40 to INTEGER56 -&gt;
		/// T_LINT; all three string types share T_STRING.
		/// </summary>
		public static TypeClass GetTypeClass(this DataTypes dt)
		{
			switch (dt)
			{
				case DataTypes.BOOLEAN:
					return TypeClass.T_BOOL;
				case DataTypes.INTEGER8:
					return TypeClass.T_SINT;
				case DataTypes.INTEGER16:
					return TypeClass.T_INT;
				case DataTypes.INTEGER32:
					return TypeClass.T_DINT;
				case DataTypes.UNSIGNED8:
					return TypeClass.T_USINT;
				case DataTypes.UNSIGNED16:
					return TypeClass.T_UINT;
				case DataTypes.UNSIGNED32:
					return TypeClass.T_UDINT;
				case DataTypes.REAL32:
					return TypeClass.T_REAL;
				case DataTypes.VISIBLE_STRING:
					return TypeClass.T_STRING;
				case DataTypes.OCTET_STRING:
					return TypeClass.T_STRING;
				case DataTypes.UNICODE_STRING:
					return TypeClass.T_STRING;
				case DataTypes.TIME_OF_DAY:
					return TypeClass.T_TIME;
				case DataTypes.TIME_DIFFERENCE:
					return TypeClass.T_TIME;
				case DataTypes.INTEGER24:
					return TypeClass.T_DINT;
				case DataTypes.REAL64:
					return TypeClass.T_LREAL;
				case DataTypes.INTEGER40:
					return TypeClass.T_LINT;
				case DataTypes.INTEGER48:
					return TypeClass.T_LINT;
				case DataTypes.INTEGER56:
					return TypeClass.T_LINT;
				case DataTypes.INTEGER64:
					return TypeClass.T_LINT;
				case DataTypes.UNSIGNED24:
					return TypeClass.T_UDINT;
				case DataTypes.UNSIGNED40:
					return TypeClass.T_ULINT;
				case DataTypes.UNSIGNED48:
					return TypeClass.T_ULINT;
				case DataTypes.UNSIGNED56:
					return TypeClass.T_ULINT;
				case DataTypes.UNSIGNED64:
					return TypeClass.T_ULINT;
				default:
					return TypeClass.None;
			}
		}

		/// <summary>
		/// Size in bytes of the widened storage, so INTEGER24 gives 4 and UNSIGNED40 gives 8; 0 is
		/// returned for strings, time types and unknown values, for which no fixed size is given.
		/// </summary>
		public static UInt32 GetDataTypeSize(this DataTypes dt)
		{
			switch (dt)
			{
				case DataTypes.BOOLEAN:
					return 1;
				case DataTypes.INTEGER8:
					return 1;
				case DataTypes.INTEGER16:
					return 2;
				case DataTypes.INTEGER32:
					return 4;
				case DataTypes.UNSIGNED8:
					return 1;
				case DataTypes.UNSIGNED16:
					return 2;
				case DataTypes.UNSIGNED32:
					return 4;
				case DataTypes.REAL32:
					return 4;
				case DataTypes.VISIBLE_STRING:
					return 0;
				case DataTypes.OCTET_STRING:
					return 0;
				case DataTypes.UNICODE_STRING:
					return 0;
				case DataTypes.TIME_OF_DAY:
					return 0;
				case DataTypes.TIME_DIFFERENCE:
					return 0;
				case DataTypes.INTEGER24:
					return 4;
				case DataTypes.REAL64:
					return 8;
				case DataTypes.INTEGER40:
					return 8;
				case DataTypes.INTEGER48:
					return 8;
				case DataTypes.INTEGER56:
					return 8;
				case DataTypes.INTEGER64:
					return 8;
				case DataTypes.UNSIGNED24:
					return 4;
				case DataTypes.UNSIGNED40:
					return 8;
				case DataTypes.UNSIGNED48:
					return 8;
				case DataTypes.UNSIGNED56:
					return 8;
				case DataTypes.UNSIGNED64:
					return 8;
				default:
					return 0;
			}
		}

		/// <summary>
		/// Case-insensitive name lookup, so "unsigned16" gives UNSIGNED16; Enum.Parse throws
		/// ArgumentException for unknown names and also accepts numeric text.
		/// </summary>
		public static DataTypes ParseString(string stValue)
		{
			return (DataTypes)Enum.Parse(typeof(DataTypes), stValue, true);
		}
	}

	#region AccessTypesExtension
	public static class AccessTypesExtension
	{
		/// <summary>
		/// Inverse of ParseString below; any value outside the six listed throws, including the
		/// enum's zero value.
		/// </summary>
		public static string GetEDSString(this AccessTypes access)
		{
			switch (access)
			{
				case AccessTypes.ACCESS_CONST:
					return "const";
				case AccessTypes.ACCESS_RO:
					return "ro";
				case AccessTypes.ACCESS_RW:
					return "rw";
				case AccessTypes.ACCESS_RWR:
					return "rwr";
				case AccessTypes.ACCESS_RWW:
					return "rww";
				case AccessTypes.ACCESS_WO:
					return "wo";
				default:
					throw new ArgumentOutOfRangeException("access", "Unknown AccessType!");
			}
		}

		/// <summary>
		/// Trims and lowercases first, so " RW " parses to ACCESS_RW; null input throws from Trim,
		/// and unknown text throws ArgumentOutOfRangeException.
		/// </summary>
		public static AccessTypes ParseString(string stValue)
		{
			switch (stValue.Trim().ToLowerInvariant())
			{
				case "const":
					return AccessTypes.ACCESS_CONST;
				case "ro":
					return AccessTypes.ACCESS_RO;
				case "rw":
					return AccessTypes.ACCESS_RW;
				case "rwr":
					return AccessTypes.ACCESS_RWR;
				case "rww":
					return AccessTypes.ACCESS_RWW;
				case "wo":
					return AccessTypes.ACCESS_WO;
				default:
					throw new ArgumentOutOfRangeException("stValue", "Unknown Access Type!");
			}
		}

		/// <summary>
		/// Only the enum's zero value and ACCESS_CONST return false.
		/// </summary>
		public static bool IsWriteable(this AccessTypes access)
		{
			return (access != 0 && access != AccessTypes.ACCESS_CONST);
		}

		/// <summary>
		/// Only ACCESS_WO returns false; the zero value counts as readable.
		/// </summary>
		public static bool IsReadable(this AccessTypes access)
		{
			return (access != AccessTypes.ACCESS_WO);
		}
	}
	#endregion

	#region ObjectTypes
	public static class ObjectTypesExtension
	{
		/// <summary>
		/// Trims and uppercases first, so " var " gives VAR; unknown text throws
		/// ArgumentOutOfRangeException.
		/// </summary>
		public static ObjectTypes ParseString(string stValue)
		{
			switch (stValue.Trim().ToUpperInvariant())
			{
				case "NULL":
					return ObjectTypes.NULL;
				case "DOMAIN":
					return ObjectTypes.DOMAIN;
				case "DEFTYPE":
					return ObjectTypes.DEFTYPE;
				case "DEFSTRUCT":
					return ObjectTypes.DEFSTRUCT;
				case "VAR":
					return ObjectTypes.VAR;
				case "ARRAY":
					return ObjectTypes.ARRAY;
				case "RECORD":
					return ObjectTypes.RECORD;
				default:
					throw new ArgumentOutOfRangeException("stValue", "Unknown Object Type!");
			}
		}
	}
	#endregion
}
