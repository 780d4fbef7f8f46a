/*
 * Names the struct types that the GSDML import declares, all starting with "local:", and declares
 * the F-parameter record type through TypeFactory.AddStruct like the others. ParamIDFactory turns
 * a submodule number, plus a record, input or output number, into a connector parameter id by
 * plain arithmetic on fixed offsets. StdTypes puts "std:" before each BaseTypes name, and
 * BuildArrayType builds IEC array type names from a base type and a length.
 */
using System;
using PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder;

namespace PELTELOR.ElreVia.ProfinetIO.Import
{
	/// <summary>
	/// The names of the types the GSDML import writes into a device description; TypeFactory
	/// declares them.
	/// </summary>
	internal static class Types
	{
		/// <summary>
		/// TypeFactory.AddStruct cuts exactly PREFIX.Length characters from the front of every name
		/// it gets. So each type name passed to it must start with this prefix:
		/// "local:TModuleParameter" is declared as "TModuleParameter".
		/// </summary>
		internal const string PREFIX = "local:";
		internal static readonly string TModuleParameter = PREFIX + "TModuleParameter";
		internal static readonly string TVirtualSubmodule = PREFIX + "TVirtualSubmodule";
		internal static readonly string TSubmoduleItem = PREFIX + "TSubmoduleItem";
		internal static readonly string TPortSubmodule = PREFIX + "TPortSubmodule";
		internal static readonly string TInterfaceSubmodule = PREFIX + "TInterfaceSubmodule";
		internal static readonly string RT_Class3Properties = PREFIX + "RT_Class3Properties";
		internal static readonly string TDeviceAccessPointInfo = PREFIX + "TDeviceAccessPointInfo";
		internal static readonly string TSystemRedundancyInfo = PREFIX + "TSystemRedundancyInfo";
		/// <summary>
		/// CreateRecordDataType appends the record length to this name, so a 4-byte record gives
		/// "local:TParameterRecordData4". Each distinct length gets its own type.
		/// </summary>
		internal static readonly string TParameterRecordData = PREFIX + "TParameterRecordData";
		internal static readonly string TF_ParameterRecordData = PREFIX + "TF_ParameterRecordData";

		/// <summary>
		/// Declares the F-parameter record type once.
		/// </summary>
		internal static void AddF_ParameterRecordDataType(IBuilder3 builder)
		{
			// The arguments after the type name are read in pairs, component name then type. If
			// the builder is an IBuilder4 that already holds the name, nothing is declared again.
			TypeFactory.AddStruct(builder, TF_ParameterRecordData,
				"F_Check_iPar", StdTypes.Byte, "F_SIL", StdTypes.Byte, "F_CRC_Length", StdTypes.Byte,
				"F_Block_ID", StdTypes.Byte, "F_Par_Version", StdTypes.Byte, "F_Source_Add", StdTypes.UInt,
				"F_Dest_Add", StdTypes.UInt, "F_WD_Time", StdTypes.UInt, "F_iPar_CRC", StdTypes.UDInt, "F_Par_CRC", StdTypes.UInt);
		}
	}

	/// <summary>
	/// The parameter ids of a submodule's connector parameters. Submodule n (from 1) owns the ids
	/// n * 16#4000 up to the next; inside it: the submodule itself (+0, its infos at +49..+53),
	/// its state (+64, +65), the F-parameters (+80), the records (+256...), 2048 inputs (+4096...)
	/// and 2048 outputs (+6144...). The layout is a plain choice: no part fixes it.
	/// </summary>
	internal static class ParamIDFactory
	{
		private const int SUBMODULE_RANGE = 0x4000;

		internal static int CreateSubmoduleConfigID(int submoduleNr)
		{
			// Submodule 2 gives 2 * 0x4000 = 0x8000 (32768), and submodule 3 starts at 0xC000.
			// Submodule 0 would share its range with the fixed base 0.
			return submoduleNr * SUBMODULE_RANGE;
		}

		internal static int CreateSubmoduleDiagID(int submoduleNr)
		{
			return CreateSubmoduleConfigID(submoduleNr) + 0x40;
		}

		internal static int CreateFParamRecordDataID(int submoduleNr)
		{
			return CreateSubmoduleConfigID(submoduleNr) + 0x50;
		}

		internal static int CreateRecordDataID(int submoduleNr, int recordNr)
		{
			// The record number is added with no bound. Ids stay inside the record block only
			// while recordNr is below 0xF00; above that they reach the inputs at +0x1000.
			return CreateSubmoduleConfigID(submoduleNr) + 0x100 + recordNr;
		}

		internal static int CreateInputID(int submoduleNr, int inputNr)
		{
			// Submodule 1, input 5 gives 0x4000 + 0x1000 + 5 = 0x5005. Inputs 0..2047 fill
			// +0x1000..+0x17FF, just below the outputs at +0x1800.
			return CreateSubmoduleConfigID(submoduleNr) + 0x1000 + inputNr;
		}

		internal static int CreateOutputID(int submoduleNr, int outputNr)
		{
			return CreateSubmoduleConfigID(submoduleNr) + 0x1800 + outputNr;
		}
	}

	/// <summary>
	/// Connector parameters the import writes at fixed ids.
	/// </summary>
	internal static class Parameters
	{
		internal static readonly ParameterDef ModuleParameters = new ParameterDef(1879052306);

		internal class ParameterDef
		{
			internal ParameterDef(int id)
			{
				Id = id;
			}

			internal int Id { get; private set; }
		}
	}

	internal static class BaseTypes
	{
		/// <summary>
		/// These are the unqualified IEC elementary type names; StdTypes builds each of its names
		/// from one of them.
		/// </summary>
		public static readonly string Bool = "BOOL";
		public static readonly string Byte = "BYTE";
		public static readonly string Word = "WORD";
		public static readonly string DWord = "DWORD";
		public static readonly string LWord = "LWORD";
		public static readonly string USInt = "USINT";
		public static readonly string UInt = "UINT";
		public static readonly string UDInt = "UDINT";
		public static readonly string ULInt = "ULINT";
		public static readonly string SInt = "SINT";
		public static readonly string Int = "INT";
		public static readonly string DInt = "DINT";
		public static readonly string LInt = "LINT";
		public static readonly string Real = "REAL";
		public static readonly string LReal = "LREAL";
		public static readonly string String = "STRING";
		public static readonly string Array = "ARRAY";
	}

	/// <summary>
	/// Type names qualified with the "std:" prefix, for example "std:UINT".
	/// </summary>
	internal static class StdTypes
	{
		/// <summary>
		/// CreateIOStructType removes this prefix from a component type when it builds the name of
		/// an I/O struct.
		/// </summary>
		private static readonly string PREFIX_STD = "std:";

		public static readonly string Bool = PREFIX_STD + BaseTypes.Bool;
		public static readonly string Byte = PREFIX_STD + BaseTypes.Byte;
		public static readonly string Word = PREFIX_STD + BaseTypes.Word;
		public static readonly string DWord = PREFIX_STD + BaseTypes.DWord;
		public static readonly string LWord = PREFIX_STD + BaseTypes.LWord;
		public static readonly string USInt = PREFIX_STD + BaseTypes.USInt;
		public static readonly string UInt = PREFIX_STD + BaseTypes.UInt;
		public static readonly string UDInt = PREFIX_STD + BaseTypes.UDInt;
		public static readonly string ULInt = PREFIX_STD + BaseTypes.ULInt;
		public static readonly string SInt = PREFIX_STD + BaseTypes.SInt;
		public static readonly string Int = PREFIX_STD + BaseTypes.Int;
		public static readonly string DInt = PREFIX_STD + BaseTypes.DInt;
		public static readonly string LInt = PREFIX_STD + BaseTypes.LInt;
		public static readonly string Real = PREFIX_STD + BaseTypes.Real;
		public static readonly string LReal = PREFIX_STD + BaseTypes.LReal;
		public static readonly string String = PREFIX_STD + BaseTypes.String;
		public static readonly string Array = PREFIX_STD + BaseTypes.Array;

		/// <summary>
		/// A length of 3 gives "std:ARRAY[0..2] OF UINT".
		/// </summary>
		public static string BuildArrayType(string stBaseType, int nLength)
		{
			// A negative length throws here, before any text is built.
			if (nLength < 0)
			{
				throw new ArgumentOutOfRangeException("nLength", nLength, "Length has to be >= 0");
			}
			// The base type is inserted as given, so BuildArrayType(StdTypes.Byte, 4) gives
			// "std:ARRAY[0..3] OF std:BYTE".
			return string.Format("{0}[0..{1}] OF {2}", Array, (nLength - 1), stBaseType);
		}
	}
}
