/*
 * Data holders for device description information: parameter value texts, user parameter data
 * descriptions, module slots, diagnosis texts, data areas and modules. Most classes only store
 * what a parser sets through constructors, properties or public fields. The few with logic are
 * DataType, which is either a typed value or a bitfield; Slot, which expands its allowed modules
 * from an explicit list, a range or a default; SlotDefinition, which returns slots sorted by
 * number; DiagArea, which ignores empty texts; and Module, which guards its Index and keeps a
 * named property bag read through typed helpers.
 */
using System;
using System.Collections.Generic;


namespace PELTELOR.ElreVia.DeviceEditorProfibus
{
	#region Helper classes for ParseUserPrmData
	/// <summary>
	/// Maps data values to display texts under one reference number; a list is used instead of a
	/// dictionary, so insertion order is kept and the same value may be added twice.
	/// </summary>
	public class PrmText
	{
		private readonly ushort _usReferenceNumber;
		private readonly List<KeyValuePair<long,string>> _htValues = new List<KeyValuePair<long, string>>();
		public PrmText(ushort usRefNum)
		{
			_usReferenceNumber = usRefNum;
		}
		public void AddText(long lDataValue, string stText)
		{
			_htValues.Add(new KeyValuePair<long, string>(lDataValue, stText));
		}

        /// <summary>
        /// Returns the internal list itself, so changes made by callers show up in this object.
        /// </summary>
        public List<KeyValuePair<long, string>> Values
		{
			get
			{
				return _htValues;
			}
		}

		public ushort ReferenceNumber
		{
			get
			{
				return _usReferenceNumber;
			}
		}
		
	}
    #endregion Helper classes for ParseUserPrmData

    #region GSD info of one UserPrmData

    /// <summary>
    /// Stores the bounds as given; nothing checks that Min is not above Max.
    /// </summary>
    public class Range
    {
        private readonly long _lMin, _lMax;
        public Range(long lMin, long lMax)
	    {
            _lMin = lMin;
            _lMax = lMax;
	    }

        public long Min
        {
            get
            {
                return _lMin;
            }
        }

        public long Max
        {
            get
            {
                return _lMax;
            }
        }

    }

    /// <summary>
    /// Has two shapes chosen by constructor: a typed value (IEC name, size, signedness) or a
    /// bitfield (first and last bit). IsBitfield depends only on whether the type name is null.
    /// </summary>
    public class DataType
    {
        private readonly string _stIecDataType;
        private readonly int _nSize = 0;
        private readonly bool _bSigned = false;
        /// <summary>
        /// Both bit positions stay -1 for typed values, since only the bitfield constructor sets
        /// them.
        /// </summary>
        private int _nFirstBit = -1;
        private int _nLastBit = -1;
        /// <summary>
        /// Passing a null type name here still yields a bitfield, even with a size and sign given,
        /// because IsBitfield only tests the name.
        /// </summary>
        public DataType(string stIecDataType, int nSize, bool bSigned)
        {
            _stIecDataType = stIecDataType;
            _nSize = nSize;
            _bSigned = bSigned;
        }

        /// <summary>
        /// Bitfield shape, for example DataType(3, 5): IsBitfield is true, FirstBit 3, LastBit 5,
        /// IecDataType "", Size stays 0 and IsSigned reports false.
        /// </summary>
        public DataType(int nFirstBit, int nLastBit)
        {
            _stIecDataType = null;
            _nFirstBit = nFirstBit;
            _nLastBit = nLastBit;
        }

        public string IecDataType
        {
            get
            {
                // Bitfields have a null name internally but expose "", so callers never get null
                // here.
                if (_stIecDataType != null)
                    return _stIecDataType;
                else
                    return "";
            }
        }

        public int Size
        {
            get
            {
                // Size is only meaningful for typed values; debug builds assert on a bitfield,
                // while release builds return 0.
                System.Diagnostics.Debug.Assert(!this.IsBitfield);
                return _nSize;
            }
        }

        public bool IsSigned
        {
            get
            {   
                // Bitfields always report unsigned, whatever was stored in _bSigned.
                if (this.IsBitfield)
                    return false;
                else
                    return _bSigned;
            }
        }

        public int FirstBit
        {
            get
            {
                return _nFirstBit;
            }
        }

        public int LastBit
        {
            get
            {
                return _nLastBit;
            }
        }


        public bool IsBitfield
        {
            get
            {
                return _stIecDataType == null;
            }
        }
        

        public DataType Duplicate()
        {
            // Goes through the typed constructor because _nSize and _bSigned are readonly, then
            // sets the non-readonly bit positions in the initializer; a null type name carries
            // over, so a bitfield copy stays a bitfield.
            return new DataType(_stIecDataType, _nSize, _bSigned) { _nFirstBit = _nFirstBit, _nLastBit = _nLastBit };
        }
    }

	/// <summary>
	/// Description of one user parameter: reference number and name are fixed at construction,
	/// everything else is set afterwards by whoever fills it.
	/// </summary>
	public class ExtUserPrmData
	{
		private readonly ushort _usReferenceNumber;
		private readonly string _stDataName = null;
		private string _stValueRange;
		private DataType _dataType = null;
		/// <summary>
		/// Defaults until set: Default 0, Values, Range and DataType null, TextRef -1, and both
		/// Changeable and Visible true.
		/// </summary>
		private long _lDefault = 0;
		private long[] _values = null;
		private Range _range = null;
		private long _lTextRef = -1;
        private bool _bChangeable = true;
        private bool _bVisible = true;
	
		public ExtUserPrmData(ushort usRefNr, string stName)
		{
			_usReferenceNumber = usRefNr;
			_stDataName = stName;
		}

		public ushort ReferenceNumber
		{
			get
			{
				return _usReferenceNumber;
			}
		}

		public string Name
		{
			get
			{
				return _stDataName;
			}
		}

		public DataType DataType
		{
			get
			{
				return _dataType;
			}
            set
            {
                _dataType = value;
            }
		}

		public long Default
		{
			get
			{
				return _lDefault;
			}
            set
            {
                _lDefault = value;
            }
		}

		public long[] Values
		{
			get
			{
				return _values;
			}
            set
            {
                _values = value;
            }
        }

		public Range Range
		{
			get
			{
				return _range;
			}
            set
            {
                _range = value;
            }
        }

        public long TextRef
        {
            get
            {
                return _lTextRef;
            }
            set
            {
                _lTextRef = value;
            }
        }

        public bool Changeable
        {
            get
            {
                return _bChangeable;
            }
            set
            {
                _bChangeable = value;
            }
        }

        public bool Visible
        {
            get
            {
                return _bVisible;
            }
            set
            {
                _bVisible = value;
            }
        }

		public string ValueRange
		{
			get
			{
				return _stValueRange;
			}
            set
            {
                _stValueRange = value;
            }
        }

	}

	
	/// <summary>
	/// Constant bytes at an offset; data stays null until assigned.
	/// </summary>
	public class ExtUserPrmDataConst
	{
		public long lOffset;
		public byte[] data;

		public ExtUserPrmDataConst(long lOffset)
		{
			this.lOffset = lOffset;
		}
	}

	/// <summary>
	/// Reference to a parameter at an offset; lRefNumber stays 0 until assigned.
	/// </summary>
	public class ExtUserPrmDataRef
	{
		public long lOffset;
		public long lRefNumber;

		public ExtUserPrmDataRef(long lOffset)
		{
			this.lOffset = lOffset;
		}
	}
    #endregion GSD info of one UserPrmData


    #region Assoziationen zwischen Modulen und ExtUserPrmData

    // Eine Moeglichkeit ExtUserPrmData festzulegen sind die Sammelelemente mit Zuweisung..
	public class JokerBlock
	{
        private readonly long _lType;
        private readonly JokerBlockItem[] items;

        /// <summary>
        /// A null list fails on Count, and CopyTo throws if any element is not a JokerBlockItem,
        /// since the target array is typed.
        /// </summary>
        public JokerBlock(long lType, System.Collections.ArrayList alItems)
        {
            _lType = lType;
            items = new JokerBlockItem[alItems.Count];
            alItems.CopyTo(items);
        }
	}

	/// <summary>
	/// One flag decides the kind of item: IsSlot is the negation of IsLocation, so exactly one of
	/// them is true.
	/// </summary>
	public class JokerBlockItem
	{
		private readonly bool	_bLocation;
		private readonly long _lValue;

		public JokerBlockItem(bool bLocation, long lValue)
		{
			_bLocation	= bLocation;
			_lValue		= lValue;
		}

		public bool IsLocation
		{
			get
			{
				return _bLocation;
			}
		}

		public bool IsSlot
		{
			get
			{
				return !_bLocation;
			}
		}

		public long Value
		{
			get
			{
				return _lValue;
			}
		}
	}

    #endregion Assoziationen zwischen Modulen und ExtUserPrmData



    #region Diagnoseinfos

    /// <summary>
    /// All six flags start false; Module keeps three separate instances of this class.
    /// </summary>
    public class AlarmStatus
    {
        public bool bDiagnostic, bProcess, bPullPlug, bStatus, bUpdate, bManufacturerSpecific;

        public AlarmStatus()
        {
        }
    }

    /// <summary>
    /// The text and help strings for both states stay null until set.
    /// </summary>
    public class DiagBit
    {
        public ushort lBitNum;
        public string stTextOn;
        public string stHelpOn;
        public string stTextOff;
        public string stHelpOff;
        public DiagBit(ushort bitNum)
        {
            lBitNum = bitNum;
        }
    }

    /// <summary>
    /// Holds a bit range plus per-value texts and help strings for the values that range can take.
    /// </summary>
    public class DiagArea
    {
        public ushort lFirstBit;
        public ushort lLastBit;
        private readonly Dictionary<ushort, string> _htValueText = new Dictionary<ushort, string>();
        private readonly Dictionary<ushort, string> _htValueHelp = new Dictionary<ushort, string>();

        public DiagArea(ushort lFirstBit, ushort lLastBit)
        {
            this.lFirstBit = lFirstBit;
            this.lLastBit = lLastBit;
        }
        /// <summary>
        /// Returns null for a value with no text, including values whose text was skipped by
        /// SetText.
        /// </summary>
        public string GetText(ushort lValue)
        {
            string stResult = null;
            if (_htValueText.TryGetValue(lValue, out stResult))
            {
                return stResult;
            }
            else
            {
                return null;
            }
        }
        public void SetText(ushort lValue, string stText)
        {
            // Null or empty text is ignored, so it never replaces an earlier entry; a later
            // non-empty text for the same value overwrites it.
            if (!String.IsNullOrEmpty(stText))
                _htValueText[lValue] = stText;
        }
        public string GetHelp(ushort lValue)
        {
            string stResult = null;
            if (_htValueHelp.TryGetValue(lValue, out stResult))
                return stResult;
            else
                return null;
        }
        public void SetHelp(ushort lValue, string stHelp)
        {
            // Same rule as SetText: empty help is dropped, and a non-empty one replaces any
            // earlier help for that value.
            if (!String.IsNullOrEmpty(stHelp))
                _htValueHelp[lValue] = stHelp;
        }
        
    }

    public class ChannelDiag
    {
        internal Dictionary<uint, string> _htValueText = new Dictionary<uint, string>();
        internal Dictionary<uint, string> _htValueHelp = new Dictionary<uint, string>();
    }

    /// <summary>
    /// Diagnosis definition for one type byte: a list of bit-range areas plus single bits keyed by
    /// their bit number.
    /// </summary>
    public class UnitDiagType
    {
        internal byte type;
        internal List<DiagArea> diagAreas = new List<DiagArea>();
        internal Dictionary<ushort, DiagBit> diagBits = new Dictionary<ushort, DiagBit>();

    }

    #endregion Diagnoseinfos


    public class SubsysDirIndex
    {
        public long    lTypeofIndex;
        public long    lTypeofSubsys;
    }

    public class DataArea
    {
        public string  stName = "";
        public long    lRelatedConfigIdentifier;
        public bool    bIoDirection;
        public long    lLength;
        public long    lConsistency;
        public bool    bPublisherAllowed;
        public bool    bDpMasterAllowed;
        /// <summary>
        /// Untyped list, so callers must cast its elements themselves.
        /// </summary>
        public System.Collections.ArrayList alDataTypes = new System.Collections.ArrayList();
    }

    /// <summary>
    /// Lists the modules a slot may hold: an explicit value list wins over a Min/Max range, which
    /// wins over the default module.
    /// </summary>
    public class Slot
    {
        public long     lNumber;
        public string   stSlotName;
        /// <summary>
        /// -1 marks each of these as unset.
        /// </summary>
        public long     lDefaultModule = -1;
        public long     lMin = -1;
        public long     lMax = -1;
        public long[]   lValues;

        /// <summary>
        /// Examples: lValues {5, 5, 7} gives [5, 7]; no list with lMin 2 and lMax 4 gives [2, 3,
        /// 4]; nothing set gives [-1]. If only one bound is set, it falls back to the default.
        /// </summary>
        internal List<long> GetPossibleModules()
        {
            long[] allValues;
            if (lValues != null)
                allValues = lValues;
            else if (lMax > -1 && lMin > -1)
            {
                // Expects lMax >= lMin; for 2..4 the size is 4 - 2 + 1 = 3, and each value lands
                // at index lValue - lMin.
                allValues = new long[lMax - lMin + 1];
                for (long lValue = lMin; lValue <= lMax; lValue++)
                    allValues[lValue - lMin] = lValue;
            }
            else
            {
                allValues = new long[1];
                allValues[0] = lDefaultModule;
            }
            List<long> modules = new List<long>();
            // Duplicates are removed while keeping first-occurrence order, using a linear Contains
            // check.
            foreach (long lValue in allValues)
                if (modules.Contains(lValue) == false )
                    modules.Add(lValue);
            return modules;
        }
    }

    public class SlotDefinition
    {
        private readonly System.Collections.ArrayList _alSlots = new System.Collections.ArrayList();


        public void AddSlot(Slot slot)
        {
            _alSlots.Add(slot);
        }

        /// <summary>
        /// Sorts the stored list in place by lNumber before copying, so internal order changes on
        /// each call; ArrayList.Sort is not stable, so slots with equal numbers may come out in
        /// either order.
        /// </summary>
        public Slot[] GetSlots()
        {
            _alSlots.Sort(new SlotComparer());
            Slot[] aResult = new Slot[ _alSlots.Count ];
            _alSlots.CopyTo(aResult);
            return aResult;

        }

        private class SlotComparer : System.Collections.IComparer
        {

            #region IComparer Members

            public int Compare(object x, object y)
            {
                Slot fsX = x as Slot;
                Slot fsY = y as Slot;
                // A null or non-Slot entry makes the comparer throw, so a null passed to AddSlot
                // makes GetSlots fail.
                if (fsX == null || fsY == null)
                    throw new ArgumentException();
                if (fsX.lNumber < fsY.lNumber)
                    return -1;
                else if (fsX.lNumber == fsY.lNumber)
                    return 0;
                else
                    return +1;
            }

            #endregion
        }
    }

    public class PhysicalInterface
    {
        public long lInterfaceType;
        
        /// <summary>
        /// Untyped hashtables; keys and values must be cast by callers.
        /// </summary>
        public System.Collections.Hashtable htTransmissionDelay = new System.Collections.Hashtable();
        public System.Collections.Hashtable htReactionDelay = new System.Collections.Hashtable();
    }


    /// <summary>
    /// One module: name and config bytes are fixed at construction. It also holds three families of
    /// user parameter lists (plain, X_ and F_), three alarm flag sets, safety parameter values and
    /// a named property bag.
    /// </summary>
    public class Module
    {
        private uint _F_IO_StructureDescCRC;
        private readonly string _stName;
        private readonly byte[] _config;
        private long _lReference = -1;
        /// <summary>
        /// -1 means the module has not been given an index yet; the Index getter throws until it is
        /// set.
        /// </summary>
        private int _iIndex = -1;
        private readonly Dictionary<string, object> _htProperties = new Dictionary<string, object>();
        private readonly ChannelDiag _channelDiag = new ChannelDiag();
        private readonly List<ExtUserPrmDataConst> _alExtUserPrmDataConst = new List<ExtUserPrmDataConst>();
        private readonly List<ExtUserPrmDataRef> _alExtUserPrmDataRef = new List<ExtUserPrmDataRef>();
        private readonly List<ExtUserPrmDataConst> _alX_ExtUserPrmDataConst = new List<ExtUserPrmDataConst>();
        private readonly List<ExtUserPrmDataRef> _alX_ExtUserPrmDataRef = new List<ExtUserPrmDataRef>();
        private readonly List<ExtUserPrmDataConst> _alF_ExtUserPrmDataConst = new List<ExtUserPrmDataConst>();
        private readonly List<ExtUserPrmDataRef> _alF_ExtUserPrmDataRef = new List<ExtUserPrmDataRef>();
        private readonly List<SubsysDirIndex> _alSubsysDirIndex = new List<SubsysDirIndex>();
        private readonly List<DataArea> _alDataAreas = new List<DataArea>();
        private readonly AlarmStatus _alarmSupport = new AlarmStatus();
        private readonly AlarmStatus _alarmSupportDefined = new AlarmStatus();
        private readonly AlarmStatus _alarmRequired = new AlarmStatus();
        private long _lF_ParamDataLen;
        private long _lF_ParamDescCrc;
        /// <summary>
        /// Version starts at 1, while the CRC and the other F_ numbers start at 0.
        /// </summary>
        private uint _F_IO_StructureDescVersion = 1;

        public Module(string stName, byte[] config)
        {
            _stName = stName;
            _config = config;
        }


        public string Name
        {
            get
            {
                return _stName;
            }
        }


        public byte[] Config
        {
            get
            {
                return _config;
            }
        }

        public long Reference
        {
            get
            {
                return _lReference;
            }
            set
            {
                _lReference = value;
            }
        }

        public ChannelDiag ChannelDiag
        {
            get
            {
                return _channelDiag;
            }
        }

        public void SetProperty(string stName, object value)
        {
            // Setting a name again overwrites its earlier value.
            _htProperties[stName] = value; 
        }

        public AlarmStatus AlarmSupport
        {
            get
            {
                return _alarmSupport;
            }
        }

        public AlarmStatus AlarmSupportDefined
        {
            get
            {
                return _alarmSupportDefined;
            }
        }

        public AlarmStatus AlarmRequired
        {
            get
            {
                return _alarmRequired;
            }
        }


        public void AddSubsysDirIndex(SubsysDirIndex idx)
        {
            _alSubsysDirIndex.Add(idx);
        }

        public void AddDataArea(DataArea area)
        {
            _alDataAreas.Add(area);
        }

        public List<ExtUserPrmDataConst> ExtUserPrmDataConst
        {
            get
            {
                return _alExtUserPrmDataConst;
            }
        }

        public List<ExtUserPrmDataConst> X_ExtUserPrmDataConst
        {
            get
            {
                return _alX_ExtUserPrmDataConst;
            }
        }

        public List<ExtUserPrmDataConst> F_ExtUserPrmDataConst
        {
            get
            {
                return _alF_ExtUserPrmDataConst;
            }
        }

        public List<ExtUserPrmDataRef> ExtUserPrmDataRef
        {
            get
            {
                return _alExtUserPrmDataRef;
            }
        }

        public List<ExtUserPrmDataRef> X_ExtUserPrmDataRef
        {
            get
            {
                return _alX_ExtUserPrmDataRef;
            }
        }

        public List<ExtUserPrmDataRef> F_ExtUserPrmDataRef
        {
            get
            {
                return _alF_ExtUserPrmDataRef;
            }
        }

        public long F_ParamDataLen
        {
            get
            {
                return _lF_ParamDataLen;
            }
            set
            {
                _lF_ParamDataLen = value;
            }
        }

        public long F_ParamDescCrc
        {
            get
            {
                return _lF_ParamDescCrc;
            }
            set
            {
                _lF_ParamDescCrc = value;
            }
        }

        public uint F_IO_StructureDescCRC
        {
            get
            {
                return _F_IO_StructureDescCRC;
            }
            set
            {
                _F_IO_StructureDescCRC = value;
            }
        }

        public uint F_IO_StructureDescVersion
        {
            get
            {
                return _F_IO_StructureDescVersion;
            }
            set
            {
                _F_IO_StructureDescVersion = value;
            }
        }

        public int Index
        {
            get
            {
                // Any negative value, including the initial -1, counts as unassigned.
                if (_iIndex < 0)
                    throw new InvalidOperationException("Module is not assigned to a slave");
                return _iIndex;
            }
            set
            {
                _iIndex = value;
            }
        }

        public bool HasExtUserPrmData
        {
            get
            {
                // Checks the plain and F_ lists only; a module whose only entries are in the X_
                // lists reports false.
                return this.ExtUserPrmDataConst.Count != 0 || this.ExtUserPrmDataRef.Count != 0
                    || F_ExtUserPrmDataConst.Count != 0 || F_ExtUserPrmDataRef.Count != 0;
            }
        }

        internal long MaxExtPrmDataLen
        {
            get
            {
                // Reads the "ext_module_prm_data_len" property and gives 0 when it was never set.
                return GetLongProperty("ext_module_prm_data_len", 0);
            }
        }

        private long GetLongProperty(string stName, long lDefault)
        {
            // The cast unboxes, so the stored value must be a boxed long; an int stored under the
            // name throws InvalidCastException, while the default path is safe because lDefault is
            // boxed as a long.
            return (long)GetProperty(stName, lDefault);
        }

        internal object GetProperty(string stName, object oDefault)
        {
            object oResult = null;
            // The default is used only when the name is absent; a null stored explicitly is
            // returned as null.
            if (_htProperties.TryGetValue(stName, out oResult))
            {
                return oResult;
            }
            else
                return oDefault;
        }

    }
}
