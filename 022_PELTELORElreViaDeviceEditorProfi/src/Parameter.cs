/*
 * Describes the named parameters of ProfiBus DP master, slave and module device objects, along
 * with the type-name strings and error keys they use. BaseParameter holds a name, a type string
 * and an optional display name, description and unit, and is addressed as Father.Name. Parameter
 * adds a numeric id and is addressed as "Id" plus that id instead. The static tables build fixed
 * instances when first used: the *Params classes hold id-bearing parameters, some shared through
 * CommonParams and ModuleSlaveCommonParams. Classes such as MasterPrmComponents hold members whose
 * Father is the Type string of a parent parameter, tying each member to that structured type.
 */
using System;

namespace PELTELOR.ElreVia.DeviceEditorProfibus
{
	/// <summary>
	/// Everything but Father is fixed at construction; the constructors store null and empty text
	/// as given, and the getters decide how to treat it.
	/// </summary>
	internal class BaseParameter
	{
		private readonly string _name;
		private readonly string _visiblename;
		private readonly string _desc;
		private readonly string _type;
		private readonly string _unit;
		/// <summary>
		/// Not readonly because Father has a public setter; a null value is kept as is and turned
		/// into an empty string only when read.
		/// </summary>
		private string _father;

		/// <summary>
		/// Short form used by most component tables: visible name, description and unit are null,
		/// so VisibleName falls back to Name and HasDesc and HasUnit are false.
		/// </summary>
		public BaseParameter(string father, string name, string type)
			: this(father, name, type, null, null, null)
		{ }

		/// <summary>
		/// Stores every argument unchecked, so a null name or type is accepted; the Type passed by
		/// the tables below may be a StdTypes name, a custom name such as TMasterPrmSet, an empty
		/// string or null.
		/// </summary>
		public BaseParameter(string father, string name, string type, string visiblename, string desc, string unit)
		{
			this._father = father;
			this._name = name;
			this._visiblename = visiblename;
			this._desc = desc;
			this._type = type;
			this._unit = unit;
		}

		/// <summary>
		/// Virtual so Parameter can forbid it; the base getter returns an empty string for a null
		/// father, so callers always receive a non-null value.
		/// </summary>
		public virtual string Father
		{
			get
			{
				if (_father == null)
				{
					return string.Empty;
				}
				else
				{
					return _father;
				}
			}
			set { _father = value; }
		}

		/// <summary>
		/// Builds Father + "." + Name, e.g. father "TMasterPrmSet" and name "tSlot" give
		/// "TMasterPrmSet.tSlot", and with no father the result starts with the dot, as ".tSlot".
		/// It reads the virtual Father, so a subclass that throws there has to override this too.
		/// </summary>
		public virtual string NameRef
		{
			get
			{
				System.Text.StringBuilder sb = new System.Text.StringBuilder(this.Father);
				sb.Append(".");
				sb.Append(this.Name);
				return sb.ToString();
			}
		}

		public string Name
		{
			get { return _name; }
		}

		/// <summary>
		/// Null or empty text falls back to Name, so members built with the three-argument
		/// constructor show their raw name, while tSlot shows "TSL".
		/// </summary>
		public string VisibleName
		{
			get
			{
				if ((_visiblename == null) ||
					(_visiblename.Length <= 0))
				{
					return Name;
				}
				return _visiblename;
			}
		}

		/// <summary>
		/// Null and empty count alike here; Desc and Unit return the raw field, which may be null,
		/// so these flags tell whether any text is present.
		/// </summary>
		public bool HasDesc
		{
			get { return ((_desc != null) && (_desc.Length > 0)); }
		}

		public string Desc
		{
			get { return _desc; }
		}

		public bool HasUnit
		{
			get { return ((_unit != null) && (_unit.Length > 0)); }
		}

		public string Unit
		{
			get { return _unit; }
		}

		public string Type
		{
			get { return _type; }
		}

	}

	/// <summary>
	/// A top-level parameter identified by a numeric id instead of a parent type; both constructors
	/// end in one that passes a null father and an empty unit, so HasUnit is false for every
	/// Parameter.
	/// </summary>
	internal class Parameter : BaseParameter
	{
		private readonly int _id;

		/// <summary>
		/// Passes an empty visible name, so VisibleName returns Name; desc may be null, as for
		/// Input and Output.
		/// </summary>
		public Parameter(string name, int id, string type, string desc)
			: this(name, id, type, string.Empty, desc)
		{ }

		public Parameter(string name, int id, string type, string visiblename, string desc)
			: base(null, name, type, visiblename, desc, string.Empty)
		{
			this._id = id;
		}

		public int Id
		{
			get { return _id; }
		}

		/// <summary>
		/// Only the getter is overridden: reading Father throws, while the inherited setter still
		/// stores a value that no getter of this class returns.
		/// </summary>
		public override string Father
		{
			get { throw new InvalidOperationException("Parameters do not have a father"); }
		}

		/// <summary>
		/// Formats the id in decimal after "Id", independent of Name, e.g. AutoStart with id
		/// 0x00050001 gives "Id327681" and NumberOfInputs with id 0 gives "Id0".
		/// </summary>
		public override string NameRef
		{
			get { return string.Format("Id{0:D}", this.Id); ; }
		}

	}

	/// <summary>
	/// Channel parameters that MasterParams, SlaveParams and ModuleParams copy by reference rather
	/// than building anew, so all three expose the same objects and ids.
	/// </summary>
	internal static class CommonParams
	{
		/// <summary>
		/// The input pair sits under upper word 0x0000 and the output pair under 0x0001, each with
		/// the count at index 0 and the channel entry at index 1.
		/// </summary>
		public static readonly Parameter NumberOfInputs = new Parameter("NumberOfInputs", 0x00000000, StdTypes.Word, "Number of input channels");
		/// <summary>
		/// Type and description are null, so Type needs a null check and HasDesc is false.
		/// </summary>
		public static readonly Parameter Input = new Parameter("Input", 0x00000001, null, null);

		public static readonly Parameter NumberOfOutputs = new Parameter("NumberOfOutputs", 0x00010000, StdTypes.Word, "Number of output channels");
		public static readonly Parameter Output = new Parameter("Output", 0x00010001, null, null);
	}

	/// <summary>
	/// Static fields initialise in declaration order on first use of the class; reading
	/// CommonParams runs that class's initialiser first, so the shared instances exist before they
	/// are copied.
	/// </summary>
	internal static class MasterParams
	{
		public static readonly string PREFIX_BAUDRATE = "Baudrate";

		// MASTER
		public static readonly Parameter NumberOfInputs = CommonParams.NumberOfInputs;
		public static readonly Parameter Input = CommonParams.Input;

		public static readonly Parameter NumberOfOutputs = CommonParams.NumberOfOutputs;
		public static readonly Parameter Output = CommonParams.Output;

		// CONTROLLER PARAMETER
		public static readonly Parameter MasterPrmSet = new Parameter("DpParameter", 0x00050000, "TMasterPrmSet", "Parameter set of the ProfiBus DP master");
		/// <summary>
		/// Ids in one section share an upper word, here 0x0005; the same numbers reappear in
		/// SlaveParams and ModuleParams, so ids are distinct within each of these classes but not
		/// across them.
		/// </summary>
		public static readonly Parameter AutoStart = new Parameter("AutoStart", 0x00050001, StdTypes.Bool, "Perform automatic startup");

		// MASTER DESCRIPTION
		public static readonly Parameter IdentNumber = new Parameter("IdentNumber", 0x00060001, StdTypes.Word, "Ident number of the ProfiBus DP master");
		public static readonly Parameter Vendor = new Parameter("Vendor", 0x00060002, StdTypes.String, "Vendor of the ProfiBus DP master device");
		public static readonly Parameter ModelName = new Parameter("ModelName", 0x00060003, StdTypes.String, "Model name of the ProfiBus DP master device");
		/// <summary>
		/// Several entries carry custom type names such as TSupportedBaudrates and
		/// TBaudrateDefaults; no component table in this document uses those names as a Father.
		/// </summary>
		public static readonly Parameter SupportedBaudrates = new Parameter("SupportedBaudrates", 0x00070000, "TSupportedBaudrates", "Supported baudrates of the device");
		public static readonly Parameter DefaultsTqui = new Parameter("DefaultsTqui", 0x00070001, "TBaudrateDefaults", "Baudrate specific defaults for Tqui");
		public static readonly Parameter DefaultsTrdy = new Parameter("DefaultsTrdy", 0x00070002, "TBaudrateDefaults", "Baudrate specific defaults for Trdy");
		public static readonly Parameter DefaultsTsdi = new Parameter("DefaultsTsdi", 0x00070003, "TBaudrateDefaults", "Baudrate specific defaults for Tsdi");
		public static readonly Parameter DefaultsTset = new Parameter("DefaultsTset", 0x00070004, "TBaudrateDefaults", "Baudrate specific defaults for Tset");
		public static readonly Parameter DefaultsMaxTsdr = new Parameter("DefaultsMaxTsdr", 0x00070005, "TBaudrateDefaults", "Baudrate specific defaults for max. Tsdr");
		public static readonly Parameter DefaultPollTime = new Parameter("DefaultPollTime", 0x00070006, StdTypes.Word, "Default setting for the poll timeout");
		public static readonly Parameter AutoClearSupported = new Parameter("AutoClearSupported", 0x00070007, StdTypes.Bool, "Master supports Auto-clear option");
		public static readonly Parameter DefaultTargetRotationTime = new Parameter("DefaultTargetRotationTime", 0x00070009, "TBaudrateDefaults", "DefaultTargetRotationTime");

		// GENERAL DP PARAMETER
		public static readonly Parameter UseDefaults = new Parameter("UseDefaults", 0x00080000, StdTypes.Bool, "Use default settings for selected baudrate");
		public static readonly Parameter DefaultSlaveWatchdogTime = new Parameter("DefaultSlaveWatchdogTime", 0x00080001, "TBaudrateDefaults", "DefaultSlaveWatchdogTime");
		public static readonly Parameter DefaultDataControlTime = new Parameter("DefaultDataControlTime", 0x00080002, "TBaudrateDefaults", "DefaultDataControlTime");

		// ADVANCED PARAMETER
		public static readonly Parameter GroupPrm = new Parameter("Group", 0x00090000, StdTypes.Byte, "Global group settings");
	}

	/// <summary>
	/// Holds SymbolicValues once so SlaveParams and ModuleParams share one instance; its id
	/// 0x00080000 equals that of MasterParams.UseDefaults.
	/// </summary>
	internal static class ModuleSlaveCommonParams
	{
		public static readonly Parameter SymbolicValues = new Parameter("SymbolicValues", 0x00080000, StdTypes.Bool, "Symbols are used to represent user parameter values");		
	}

	internal static class SlaveParams
	{
		// SLAVE
		public static readonly Parameter NumberOfInputs = CommonParams.NumberOfInputs;
		public static readonly Parameter Input = CommonParams.Input;

		public static readonly Parameter NumberOfOutputs = CommonParams.NumberOfOutputs;
		public static readonly Parameter Output = CommonParams.Output;

		public static readonly Parameter SymbolicValues = ModuleSlaveCommonParams.SymbolicValues;

		// Slave parameterization
		public static readonly Parameter SlavePrmData = new Parameter("SlavePrmData", 0x00050000, "TSlavePrmData", "Configuration telegram of the ProfiBus DP slave");
		/// <summary>
		/// SlavePrmData, StationAddress and SlavePrmSet take consecutive ids from 0x00050000, while
		/// the diagnostic pair starts at 0x00050100 under the same upper word.
		/// </summary>
		public static readonly Parameter StationAddress = new Parameter("StationAddress", 0x00050001, StdTypes.Byte, "Station address of the slave");
		public static readonly Parameter SlavePrmSet = new Parameter("SlaveParams", 0x00050002, "TSlavePrmSet", "Parameter set of a single ProfiBus DP slave");

		// Slave diagnostic
		public static readonly Parameter SlaveDiag = new Parameter("SlaveDiag", 0x00050100, "TSlaveDiag", "ProfiBus DP slave diagnostic information");
		public static readonly Parameter SlaveDiagAcknowledge = new Parameter("SlaveDiagAcknowledge", 0x00050101, StdTypes.Bool, "ProfiBus DP slave diagnostic acknowledge");
	}

	internal static class ModuleParams
	{
		// MODULE
		public static readonly Parameter NumberOfInputs = CommonParams.NumberOfInputs;
		public static readonly Parameter Input = CommonParams.Input;

		public static readonly Parameter NumberOfOutputs = CommonParams.NumberOfOutputs;
		public static readonly Parameter Output = CommonParams.Output;

		public static readonly Parameter SymbolicValues = ModuleSlaveCommonParams.SymbolicValues;

		/// <summary>
		/// Type is the empty string, not null, so a null test alone does not show that no type name
		/// is given.
		/// </summary>
		public static readonly Parameter ConfigData = new Parameter("ConfigData", 0x00050000, string.Empty, "Configuration data of the ProfiBus DP module");
		/// <summary>
		/// Its Type "TUsrPrmData" becomes the Father of UsrPrmDataComponents and the type of
		/// SlavePrmDataComponents.userPrmData, both read from this field at initialisation.
		/// </summary>
		public static readonly Parameter ExtPrmData = new Parameter("ExtPrmData", 0x00050001, "TUsrPrmData", "Extended parameter data of the Profibus DP module");

		// module index in list of modules in slave description
		public static readonly Parameter ModuleIndex = new Parameter("ModuleIndex", 0x00070000, StdTypes.DInt, "Index of the module in the slaves module list");
	}

	/// <summary>
	/// Members of the master parameter set, each with Father "TMasterPrmSet", so NameRef reads like
	/// "TMasterPrmSet.baudrate"; they use the six-argument constructor and carry display names,
	/// descriptions and, for timing values, a unit.
	/// </summary>
	internal static class MasterPrmComponents
	{
		/// <summary>
		/// Reading MasterParams.MasterPrmSet runs the MasterParams initialiser first if needed, so
		/// Father is never null for these members.
		/// </summary>
		public static readonly BaseParameter busParaLen = new BaseParameter(MasterParams.MasterPrmSet.Type, "busParaLen", StdTypes.Word, "Bus parameter length", "Length of the master parameter set", null);
		public static readonly BaseParameter fdlAdd = new BaseParameter(MasterParams.MasterPrmSet.Type, "fdlAdd", StdTypes.Byte, "Station address", "Address of the master", null);
		public static readonly BaseParameter baudrate = new BaseParameter(MasterParams.MasterPrmSet.Type, "baudrate", StdTypes.Byte, "Baudrate", "Selected baudrate", null);
		public static readonly BaseParameter tSlot = new BaseParameter(MasterParams.MasterPrmSet.Type, "tSlot", StdTypes.Word, "TSL", "Slot time", "tBit");
		public static readonly BaseParameter minTsdr = new BaseParameter(MasterParams.MasterPrmSet.Type, "minTsdr", StdTypes.Word, "min. TSDR", "Minimum station delay responder time", "tBit");
		public static readonly BaseParameter maxTsdr = new BaseParameter(MasterParams.MasterPrmSet.Type, "maxTsdr", StdTypes.Word, "max. TSDR", "Maximum station delay responder time", "tBit");
		public static readonly BaseParameter tQui = new BaseParameter(MasterParams.MasterPrmSet.Type, "tQui", StdTypes.Byte, "TQUI", "Quiet time", "tBit");
		public static readonly BaseParameter tSetup = new BaseParameter(MasterParams.MasterPrmSet.Type, "tSetup", StdTypes.Byte, "TSET", "Setup time", "tBit");
		public static readonly BaseParameter ttr = new BaseParameter(MasterParams.MasterPrmSet.Type, "ttr", StdTypes.DWord, "TTR", "Target rotation time", "tBit");
		public static readonly BaseParameter g = new BaseParameter(MasterParams.MasterPrmSet.Type, "g", StdTypes.Byte, "Gap update factor", "Gap update", null);
		public static readonly BaseParameter hsa = new BaseParameter(MasterParams.MasterPrmSet.Type, "hsa", StdTypes.Byte, "Highest station address", "Highest active station address", null);
		public static readonly BaseParameter maxRetryLimit = new BaseParameter(MasterParams.MasterPrmSet.Type, "maxRetryLimit", StdTypes.Byte, "max. retry limit", "Maximum retries if error occurs", null);
		public static readonly BaseParameter bpFlag = new BaseParameter(MasterParams.MasterPrmSet.Type, "bpFlag", StdTypes.Byte, "Bp flag", "Auto clear on / off", null);
		/// <summary>
		/// Units are free text: most timing members use "tBit", minSlaveInterval, pollTimeout and
		/// dataControlTime use "100 µs", "10 ms" and "ms", and members with a null unit report
		/// HasUnit false.
		/// </summary>
		public static readonly BaseParameter minSlaveInterval = new BaseParameter(MasterParams.MasterPrmSet.Type, "minSlaveInterval", StdTypes.Word, "min. slave interval", "Minimum slave interval time", "100 µs");
		public static readonly BaseParameter pollTimeout = new BaseParameter(MasterParams.MasterPrmSet.Type, "pollTimeout", StdTypes.Word, "Poll timeout", "Poll timeout", "10 ms");
		public static readonly BaseParameter dataControlTime = new BaseParameter(MasterParams.MasterPrmSet.Type, "dataControlTime", StdTypes.Word, "Data control time", "Data control time", "ms");
	}

	/// <summary>
	/// Members of "TSlavePrmData", built with the three-argument constructor, so VisibleName equals
	/// Name and there is no description or unit.
	/// </summary>
	internal static class SlavePrmDataComponents
	{
		public static readonly BaseParameter stationStatus = new BaseParameter(SlaveParams.SlavePrmData.Type, "stationStatus", StdTypes.Byte);
		public static readonly BaseParameter wdFact1 = new BaseParameter(SlaveParams.SlavePrmData.Type, "wdFact1", StdTypes.Byte);
		public static readonly BaseParameter wdFact2 = new BaseParameter(SlaveParams.SlavePrmData.Type, "wdFact2", StdTypes.Byte);
		public static readonly BaseParameter minTsdr = new BaseParameter(SlaveParams.SlavePrmData.Type, "minTsdr", StdTypes.Byte);
		/// <summary>
		/// BuildArrayType(BaseTypes.Byte, 2) gives "std:ARRAY[0..1] OF BYTE": the array keyword
		/// carries the std: prefix, but the element type taken from BaseTypes does not.
		/// </summary>
		public static readonly BaseParameter identNumber = new BaseParameter(SlaveParams.SlavePrmData.Type, "identNumber", StdTypes.BuildArrayType(BaseTypes.Byte, 2));
		public static readonly BaseParameter group = new BaseParameter(SlaveParams.SlavePrmData.Type, "group", StdTypes.Byte);
		/// <summary>
		/// Typed with ModuleParams.ExtPrmData.Type, so its type string is "TUsrPrmData", the name
		/// UsrPrmDataComponents uses as Father.
		/// </summary>
		public static readonly BaseParameter userPrmData = new BaseParameter(SlaveParams.SlavePrmData.Type, "userPrmData", ModuleParams.ExtPrmData.Type);
	}

	/// <summary>
	/// Members of "TUsrPrmData"; both are created with a null Type, so code reading Type here must
	/// expect null.
	/// </summary>
	internal static class UsrPrmDataComponents
	{
		public static readonly BaseParameter userParameter = new BaseParameter(ModuleParams.ExtPrmData.Type, "userParameter", null);
		public static readonly BaseParameter FParameter = new BaseParameter(ModuleParams.ExtPrmData.Type, "FParameter", null);
	}

	/// <summary>
	/// Members of "TSlavePrmSet", the type of SlaveParams.SlavePrmSet; every entry is a byte except
	/// reserved.
	/// </summary>
	internal static class SlavePrmComponents
	{
		public static readonly BaseParameter slFlag = new BaseParameter(SlaveParams.SlavePrmSet.Type, "slFlag", StdTypes.Byte);
		public static readonly BaseParameter slaveType = new BaseParameter(SlaveParams.SlavePrmSet.Type, "slaveType", StdTypes.Byte);
		public static readonly BaseParameter maxDiagDataLen = new BaseParameter(SlaveParams.SlavePrmSet.Type, "maxDiagDataLen", StdTypes.Byte);
		public static readonly BaseParameter maxAlarmLen = new BaseParameter(SlaveParams.SlavePrmSet.Type, "maxAlarmLen", StdTypes.Byte);
		public static readonly BaseParameter maxChannelDataLen = new BaseParameter(SlaveParams.SlavePrmSet.Type, "maxChannelDataLen", StdTypes.Byte);
		public static readonly BaseParameter diagUpdDelay = new BaseParameter(SlaveParams.SlavePrmSet.Type, "diagUpdDelay", StdTypes.Byte);
		public static readonly BaseParameter alarmMode = new BaseParameter(SlaveParams.SlavePrmSet.Type, "alarmMode", StdTypes.Byte);
		public static readonly BaseParameter addSlFlag = new BaseParameter(SlaveParams.SlavePrmSet.Type, "addSlFlag", StdTypes.Byte);
		/// <summary>
		/// BuildArrayType(BaseTypes.Byte, 6) yields "std:ARRAY[0..5] OF BYTE".
		/// </summary>
		public static readonly BaseParameter reserved = new BaseParameter(SlaveParams.SlavePrmSet.Type, "reserved", StdTypes.BuildArrayType(BaseTypes.Byte, 6));
	}

	/// <summary>
	/// Members of "TSlaveDiag": Status1 and Status2 take the names TStatus1 and TStatus2 from
	/// SlaveDiagStatus as their types, the other fixed fields are bytes, and ExtDiag has a null
	/// Type.
	/// </summary>
	internal static class SlaveDiagComponents
	{
		/// <summary>
		/// Reading SlaveDiagStatus.Status1.Name runs that class's initialiser, which reads
		/// SlaveParams but not this class, so no circular initialisation arises.
		/// </summary>
		public static readonly BaseParameter Status1 = new BaseParameter(SlaveParams.SlaveDiag.Type, "Status1", SlaveDiagStatus.Status1.Name);
		public static readonly BaseParameter Status2 = new BaseParameter(SlaveParams.SlaveDiag.Type, "Status2", SlaveDiagStatus.Status2.Name);
		public static readonly BaseParameter Status3 = new BaseParameter(SlaveParams.SlaveDiag.Type, "Status3", StdTypes.Byte);
		public static readonly BaseParameter MasterAddress = new BaseParameter(SlaveParams.SlaveDiag.Type, "MasterAddress", StdTypes.Byte);
		public static readonly BaseParameter IdentNumberHigh = new BaseParameter(SlaveParams.SlaveDiag.Type, "IdentNumberHigh", StdTypes.Byte);
		public static readonly BaseParameter IdentNumberLow = new BaseParameter(SlaveParams.SlaveDiag.Type, "IdentNumberLow", StdTypes.Byte);
		public static readonly BaseParameter ExtDiagLen = new BaseParameter(SlaveParams.SlaveDiag.Type, "ExtDiagLen", StdTypes.Byte);
		public static readonly BaseParameter ExtDiag = new BaseParameter(SlaveParams.SlaveDiag.Type, "ExtDiag", null);
	}

	/// <summary>
	/// Supplies the TStatus1 and TStatus2 names that SlaveDiagComponents uses as member types; both
	/// are bytes under Father "TSlaveDiag".
	/// </summary>
	internal static class SlaveDiagStatus
	{
		public static readonly BaseParameter Status1 = new BaseParameter(SlaveParams.SlaveDiag.Type, "TStatus1", StdTypes.Byte);
		public static readonly BaseParameter Status2 = new BaseParameter(SlaveParams.SlaveDiag.Type, "TStatus2", StdTypes.Byte);
	}

	/// <summary>
	/// One member per bit of TStatus1, Bit0 to Bit7, each typed with its own name such as
	/// "Enum_Status1_Bit0", matched by bit number to the SlaveDiatStatus1Bit0Enums to Bit7Enums
	/// classes below.
	/// </summary>
	internal static class SlaveDiagStatus1Components
	{
		public static readonly BaseParameter Status1_Bit0 = new BaseParameter(SlaveParams.SlaveDiag.Type, "Bit0", "Enum_Status1_Bit0");
		public static readonly BaseParameter Status1_Bit1 = new BaseParameter(SlaveParams.SlaveDiag.Type, "Bit1", "Enum_Status1_Bit1");
		public static readonly BaseParameter Status1_Bit2 = new BaseParameter(SlaveParams.SlaveDiag.Type, "Bit2", "Enum_Status1_Bit2");
		public static readonly BaseParameter Status1_Bit3 = new BaseParameter(SlaveParams.SlaveDiag.Type, "Bit3", "Enum_Status1_Bit3");
		public static readonly BaseParameter Status1_Bit4 = new BaseParameter(SlaveParams.SlaveDiag.Type, "Bit4", "Enum_Status1_Bit4");
		public static readonly BaseParameter Status1_Bit5 = new BaseParameter(SlaveParams.SlaveDiag.Type, "Bit5", "Enum_Status1_Bit5");
		public static readonly BaseParameter Status1_Bit6 = new BaseParameter(SlaveParams.SlaveDiag.Type, "Bit6", "Enum_Status1_Bit6");
		public static readonly BaseParameter Status1_Bit7 = new BaseParameter(SlaveParams.SlaveDiag.Type, "Bit7", "Enum_Status1_Bit7");
	}

	/// <summary>
	/// Each of these classes holds two Bool entries under Father "TSlaveDiag": one whose Name is
	/// the text for a set bit and one named "0", told apart by the _1 and _0 field suffixes.
	/// </summary>
	internal static class SlaveDiatStatus1Bit0Enums
	{
		/// <summary>
		/// Name holds display text with spaces, so NameRef gives "TSlaveDiag.Station does not
		/// exist".
		/// </summary>
		public static readonly BaseParameter Status1Bit0_1 = new BaseParameter(SlaveParams.SlaveDiag.Type, "Station does not exist", StdTypes.Bool);
		public static readonly BaseParameter Status1Bit0_0 = new BaseParameter(SlaveParams.SlaveDiag.Type, "0", StdTypes.Bool);
	}

	internal static class SlaveDiatStatus1Bit1Enums
	{
		public static readonly BaseParameter Status1Bit1_1 = new BaseParameter(SlaveParams.SlaveDiag.Type, "Station not ready", StdTypes.Bool);
		public static readonly BaseParameter Status1Bit1_0 = new BaseParameter(SlaveParams.SlaveDiag.Type, "0", StdTypes.Bool);
	}

	internal static class SlaveDiatStatus1Bit2Enums
	{
		public static readonly BaseParameter Status1Bit2_1 = new BaseParameter(SlaveParams.SlaveDiag.Type, "Cfg fault", StdTypes.Bool);
		public static readonly BaseParameter Status1Bit2_0 = new BaseParameter(SlaveParams.SlaveDiag.Type, "0", StdTypes.Bool);
	}

	internal static class SlaveDiatStatus1Bit3Enums
	{
		public static readonly BaseParameter Status1Bit3_1 = new BaseParameter(SlaveParams.SlaveDiag.Type, "Ext diag available", StdTypes.Bool);
		public static readonly BaseParameter Status1Bit3_0 = new BaseParameter(SlaveParams.SlaveDiag.Type, "0", StdTypes.Bool);
	}

	internal static class SlaveDiatStatus1Bit4Enums
	{
		public static readonly BaseParameter Status1Bit4_1 = new BaseParameter(SlaveParams.SlaveDiag.Type, "Not supported", StdTypes.Bool);
		public static readonly BaseParameter Status1Bit4_0 = new BaseParameter(SlaveParams.SlaveDiag.Type, "0", StdTypes.Bool);
	}

	internal static class SlaveDiatStatus1Bit5Enums
	{
		public static readonly BaseParameter Status1Bit5_1 = new BaseParameter(SlaveParams.SlaveDiag.Type, "Invalid slave response", StdTypes.Bool);
		public static readonly BaseParameter Status1Bit5_0 = new BaseParameter(SlaveParams.SlaveDiag.Type, "0", StdTypes.Bool);
	}

	internal static class SlaveDiatStatus1Bit6Enums
	{
		public static readonly BaseParameter Status1Bit6_1 = new BaseParameter(SlaveParams.SlaveDiag.Type, "Parameter fault", StdTypes.Bool);
		public static readonly BaseParameter Status1Bit6_0 = new BaseParameter(SlaveParams.SlaveDiag.Type, "0", StdTypes.Bool);
	}

	internal static class SlaveDiatStatus1Bit7Enums
	{
		public static readonly BaseParameter Status1Bit7_1 = new BaseParameter(SlaveParams.SlaveDiag.Type, "Master lock", StdTypes.Bool);
		public static readonly BaseParameter Status1Bit7_0 = new BaseParameter(SlaveParams.SlaveDiag.Type, "0", StdTypes.Bool);
	}

	/// <summary>
	/// Same layout as SlaveDiagStatus1Components, for the eight bits of TStatus2 with
	/// "Enum_Status2_BitN" type names.
	/// </summary>
	internal static class SlaveDiagStatus2Components
	{
		public static readonly BaseParameter Status2_Bit0 = new BaseParameter(SlaveParams.SlaveDiag.Type, "Bit0", "Enum_Status2_Bit0");
		public static readonly BaseParameter Status2_Bit1 = new BaseParameter(SlaveParams.SlaveDiag.Type, "Bit1", "Enum_Status2_Bit1");
		public static readonly BaseParameter Status2_Bit2 = new BaseParameter(SlaveParams.SlaveDiag.Type, "Bit2", "Enum_Status2_Bit2");
		public static readonly BaseParameter Status2_Bit3 = new BaseParameter(SlaveParams.SlaveDiag.Type, "Bit3", "Enum_Status2_Bit3");
		public static readonly BaseParameter Status2_Bit4 = new BaseParameter(SlaveParams.SlaveDiag.Type, "Bit4", "Enum_Status2_Bit4");
		public static readonly BaseParameter Status2_Bit5 = new BaseParameter(SlaveParams.SlaveDiag.Type, "Bit5", "Enum_Status2_Bit5");
		public static readonly BaseParameter Status2_Bit6 = new BaseParameter(SlaveParams.SlaveDiag.Type, "Bit6", "Enum_Status2_Bit6");
		public static readonly BaseParameter Status2_Bit7 = new BaseParameter(SlaveParams.SlaveDiag.Type, "Bit7", "Enum_Status2_Bit7");
	}

	/// <summary>
	/// Same two-entry pattern as the Status1 tables: the _1 field carries the text and the _0 field
	/// is named "0".
	/// </summary>
	internal static class SlaveDiatStatus2Bit0Enums
	{
		public static readonly BaseParameter Status2Bit0_1 = new BaseParameter(SlaveParams.SlaveDiag.Type, "Slae must be parametrized", StdTypes.Bool);
		public static readonly BaseParameter Status2Bit0_0 = new BaseParameter(SlaveParams.SlaveDiag.Type, "0", StdTypes.Bool);
	}

	internal static class SlaveDiatStatus2Bit1Enums
	{
		public static readonly BaseParameter Status2Bit1_1 = new BaseParameter(SlaveParams.SlaveDiag.Type, "Static diagnosis", StdTypes.Bool);
		public static readonly BaseParameter Status2Bit1_0 = new BaseParameter(SlaveParams.SlaveDiag.Type, "0", StdTypes.Bool);
	}

	internal static class SlaveDiatStatus2Bit2Enums
	{
			public static readonly BaseParameter Status2Bit2_1 = new BaseParameter(SlaveParams.SlaveDiag.Type, "Always on", StdTypes.Bool);
			public static readonly BaseParameter Status2Bit2_0 = new BaseParameter(SlaveParams.SlaveDiag.Type, "0", StdTypes.Bool);
	}

	internal static class SlaveDiatStatus2Bit3Enums
	{
			public static readonly BaseParameter Status2Bit3_1 = new BaseParameter(SlaveParams.SlaveDiag.Type, "Watchdog active", StdTypes.Bool);
			public static readonly BaseParameter Status2Bit3_0 = new BaseParameter(SlaveParams.SlaveDiag.Type, "0", StdTypes.Bool);
	}

	internal static class SlaveDiatStatus2Bit4Enums
	{
			public static readonly BaseParameter Status2Bit4_1 = new BaseParameter(SlaveParams.SlaveDiag.Type, "Freeze command received", StdTypes.Bool);
			public static readonly BaseParameter Status2Bit4_0 = new BaseParameter(SlaveParams.SlaveDiag.Type, "0", StdTypes.Bool);
	}

	internal static class SlaveDiatStatus2Bit5Enums
	{
			public static readonly BaseParameter Status2Bit5_1 = new BaseParameter(SlaveParams.SlaveDiag.Type, "Sync command received", StdTypes.Bool);
			public static readonly BaseParameter Status2Bit5_0 = new BaseParameter(SlaveParams.SlaveDiag.Type, "0", StdTypes.Bool);
	}

	internal static class SlaveDiatStatus2Bit6Enums
	{
			public static readonly BaseParameter Status2Bit6_1 = new BaseParameter(SlaveParams.SlaveDiag.Type, "reserved", StdTypes.Bool);
			public static readonly BaseParameter Status2Bit6_0 = new BaseParameter(SlaveParams.SlaveDiag.Type, "0", StdTypes.Bool);
	}

	internal static class SlaveDiatStatus2Bit7Enums
	{
			public static readonly BaseParameter Status2Bit7_1 = new BaseParameter(SlaveParams.SlaveDiag.Type, "Diag deactivated", StdTypes.Bool);
			public static readonly BaseParameter Status2Bit7_0 = new BaseParameter(SlaveParams.SlaveDiag.Type, "0", StdTypes.Bool);
	}

	/// <summary>
	/// Being static readonly rather than const, these values are read at run time and cannot serve
	/// as switch case labels.
	/// </summary>
	internal static class ModuleTypeIds
	{
		public static readonly int DpMaster = 32;
		public static readonly int DpSlave = 33;
		public static readonly int DpDevice = 34;
		public static readonly int DpModuleMaster = 35;
		public static readonly int DpModuleSlave = 36;
		public static readonly int PciMaster = 256;
		public static readonly int PciSlave = 257;
	}

	/// <summary>
	/// Bare type keywords without a prefix; StdTypes prefixes each with "std:", and callers such as
	/// identNumber pass these unprefixed as array element types.
	/// </summary>
	internal static class BaseTypes
	{
		public static readonly string Bit = "BIT";
		public static readonly string Bool = "BOOL";
		public static readonly string Byte = "BYTE";
		public static readonly string Word = "WORD";
		public static readonly string DWord = "DWORD";

		public static readonly string USInt = "USINT";
		public static readonly string UInt = "UINT";
		public static readonly string UDInt = "UDINT";

		public static readonly string SInt = "SINT";
		public static readonly string Int = "INT";
		public static readonly string DInt = "DINT";

		public static readonly string Real = "REAL";

		public static readonly string String = "STRING";
		public static readonly string Array = "ARRAY";
	}

	/// <summary>
	/// Type names used in the tables above: PREFIX_STD joined to a BaseTypes keyword, e.g. Word is
	/// "std:WORD".
	/// </summary>
	internal static class StdTypes
	{
		/// <summary>
		/// Must stay above the fields that use it: static initialisers run in textual order, so
		/// below them it would still be null and the joins would yield plain "BIT", "BOOL" and so
		/// on without any error.
		/// </summary>
		private static readonly string PREFIX_STD = "std:";

		public static readonly string Bit = PREFIX_STD + BaseTypes.Bit;
		public static readonly string Bool = PREFIX_STD + BaseTypes.Bool;
		public static readonly string Byte = PREFIX_STD + BaseTypes.Byte;
		public static readonly string Word = PREFIX_STD + BaseTypes.Word;
		public static readonly string DWord = PREFIX_STD + BaseTypes.DWord;

		public static readonly string USInt = PREFIX_STD + BaseTypes.USInt;
		public static readonly string UInt = PREFIX_STD + BaseTypes.UInt;
		public static readonly string UDInt = PREFIX_STD + BaseTypes.UDInt;

		public static readonly string SInt = PREFIX_STD + BaseTypes.SInt;
		public static readonly string Int = PREFIX_STD + BaseTypes.Int;
		public static readonly string DInt = PREFIX_STD + BaseTypes.DInt;

		public static readonly string Real = PREFIX_STD + BaseTypes.Real;

		public static readonly string String = PREFIX_STD + BaseTypes.String;
		public static readonly string Array = PREFIX_STD + BaseTypes.Array;

		/// <summary>
		/// Produces "std:ARRAY[0..n-1] OF base", e.g. nLength 2 and base "BYTE" give
		/// "std:ARRAY[0..1] OF BYTE"; the base type is inserted as given, with no prefix added.
		/// </summary>
		public static string BuildArrayType(string stBaseType, int nLength)
		{
			// Negative lengths throw; a length of 0 passes and gives an upper bound of -1.
			if (nLength < 0)
			{
				throw new ArgumentOutOfRangeException("nLength", nLength, "Length has to be >= 0");
			}
			return string.Format("{0}[0..{1}] OF {2}", Array, (nLength - 1), stBaseType);
		}

		public static string BuildStringType(int nLength)
		{
			if (nLength < 0)
			{
				throw new ArgumentOutOfRangeException("nLength", nLength, "Length has to be >= 0");
			}
			// Puts nLength minus one in the parentheses, e.g. nLength 10 gives "std:STRING(9)" and
			// 0 gives "std:STRING(-1)".
			return string.Format("{0}({1})", String, (nLength - 1));
		}
	}

	/// <summary>
	/// String keys for GSD parse errors; the field names match GsdErrorID members such as
	/// END_OF_BLOCK_SN, but no code here links these strings to that enum.
	/// </summary>
	internal static class ErrorIds
	{
		internal static readonly string NO_START_DELIM = "NoStartDelim";
		internal static readonly string DUPLICATE_DATAREF_N = "DuplicateDatarefN";
		internal static readonly string END_OF_BLOCK_SN = "EndOfBlockSN";
		internal static readonly string END_OF_FILE_N = "EndOfFileN";
		internal static readonly string END_OF_FILE_NS = "EndOfFileNS";
		internal static readonly string GSD_LANG_UNKNOWN_S = "GsdLangUnknownS";
		internal static readonly string INVALID_LINE_N = "InvalidLineN";
		internal static readonly string INVALID_DATAREF = "InvalidDataRef";
		internal static readonly string INVALID_VALUE_SS = "InvalidValueSS";
		internal static readonly string INTERNAL_ERROR_NS = "InternalErrorNS";
		internal static readonly string MISSING_KEYWORD_S = "MissingKeywordS";
		internal static readonly string NUMBER_EXPECTED_N = "NumberExpectedN";
		internal static readonly string NUMBER_OUTOFRANGE_N = "NumberOutOfRangeN";
		internal static readonly string UNKNOWN_KEYWORD_SN = "UnknownKeywordSN";
	}
}
