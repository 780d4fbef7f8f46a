/*
 * Reads a GSD device description from a text stream and turns its keyword lines into queryable
 * device data. Import wraps the stream in an ISO-8859-1 reader and hands it to a GsdScanner.
 * NextParameter then yields lowercased keywords, and ImportDefinition dispatches each one to a
 * reader that consumes the rest of that line or a whole multi-line block. Plain values land in the
 * shared _htProperties dictionary keyed by keyword, and per-baudrate timings land in their own
 * hashtables. Blocks such as Module, PrmText, ExtUserPrmData, SlotDefinition and the diagnostic
 * definitions become objects in typed collections. Parse errors go through AddError, and the
 * scanner then skips to the next line, so one bad entry does not stop the import.
 */
using System;
using System.IO;
using System.Text;
using System.Collections;
using System.Collections.Generic;

using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorProfibus
{
	/// <summary>
	/// The getters read state that Import fills, so until Import has run they return their defaults
	/// or empty collections.
	/// </summary>
	internal class GsdFile
	{
		/// <summary>
		/// Path of the GSD file; DeviceImagePath uses its directory to find the device bitmap, and
		/// GetCulture reads its extension.
		/// </summary>
		readonly string _stFileName;
		/// <summary>
		/// Language code taken from the last character of the file extension by GetCulture in the
		/// constructor; an empty string means language neutral or unknown.
		/// </summary>
		readonly string _stCulture = "";
		
		/// <summary>
		/// Fallback error sink, used by AddError only when DevdescConverterMessages is null.
		/// </summary>
		readonly ErrorLog _errorLog;
		/// <summary>
		/// When set, AddError writes every parse error here as a ConverterMessage instead of to
		/// _errorLog.
		/// </summary>
		IDeviceDescriptionConverterMessages _devdescConverterMessages;
		/// <summary>
		/// Source stream that Import reads; it is bound in the constructor and not read anywhere
		/// else.
		/// </summary>
		readonly Stream _stream;
		
		/// <summary>
		/// Value of the DPV1_Slave keyword, which IsDPV1Slave consults only when GSD_Revision is 3
		/// or higher.
		/// </summary>
		bool _bDPV1Slave;
		/// <summary>
		/// Counter for modules that declare no reference number. It starts at -1 and counts down,
		/// so the first such module gets -1 and the second gets -2.
		/// </summary>
		long _lNextModuleRef = -1;
		
		/// <summary>
		/// Scanner created by Import; the parse methods receive it as a parameter instead of
		/// reading this field.
		/// </summary>
		GsdScanner scanner;
		
		/// <summary>
		/// ExtUserPrmData blocks keyed by their 16-bit reference number; ImportExtUserPrmData logs
		/// a duplicate reference as an error and keeps the first block.
		/// </summary>
		readonly Dictionary<ushort, ExtUserPrmData> _extUserPrmData = new Dictionary<ushort, ExtUserPrmData>();
		
		/// <summary>
		/// Device-level Ext_User_Prm_Data_Const entries in file order; the F_ and X_ lists below
		/// collect the keywords with those prefixes in the same way.
		/// </summary>
		readonly List<ExtUserPrmDataConst> _alExtUserPrmDataConst = new List<ExtUserPrmDataConst>();
		readonly List<ExtUserPrmDataRef> _alExtUserPrmDataRef = new List<ExtUserPrmDataRef>();
		readonly List<ExtUserPrmDataConst> _alFExtUserPrmDataConst = new List<ExtUserPrmDataConst>();
		readonly List<ExtUserPrmDataRef> _alFExtUserPrmDataRef = new List<ExtUserPrmDataRef>();
		readonly List<ExtUserPrmDataConst> _alXExtUserPrmDataConst = new List<ExtUserPrmDataConst>();
		readonly List<ExtUserPrmDataRef> _alXExtUserPrmDataRef = new List<ExtUserPrmDataRef>();
		/// <summary>
		/// Baudrates whose *_supp keyword had the value 1, in the order they appear in the file;
		/// DefaultBaudrate returns the first one.
		/// </summary>
		readonly List<BaudrateType> _alSupportedBaudrates = new List<BaudrateType>();
		/// <summary>
		/// Keyword-to-value store for simple entries. Values are boxed long, bool, string or byte[]
		/// depending on which Read*Property parsed them, and a keyword that repeats overwrites its
		/// earlier value.
		/// </summary>
		readonly Dictionary<string, object> _htProperties = new Dictionary<string, object>();
		/// <summary>
		/// PrmText blocks keyed by reference number; a later block with the same number replaces
		/// the earlier one.
		/// </summary>
		readonly Dictionary<ushort, PrmText> _htPrmTexts = new Dictionary<ushort, PrmText>();
		/// <summary>
		/// Per-baudrate MaxTsdr values, keyed by BaudrateType and holding boxed long. The capacity
		/// of 12 covers the eleven rates. The four tables below work the same way for Trdy, Tqui,
		/// Tset and Tsdi.
		/// </summary>
		readonly Hashtable _htMaxTsdr = new Hashtable(12);
		readonly Hashtable _htTrdy = new Hashtable(12);
		readonly Hashtable _htTqui = new Hashtable(12);
		readonly Hashtable _htTset = new Hashtable(12);
		readonly Hashtable _htTsdi = new Hashtable(12);
		/// <summary>
		/// Unit diagnostic bits keyed by bit index; the on, off and help texts for one index are
		/// merged into a single DiagBit.
		/// </summary>
		internal Dictionary<ushort, DiagBit> _htDiagBits = new Dictionary<ushort, DiagBit>();
		/// <summary>
		/// Unit diagnostic areas in the order they appear in the file.
		/// </summary>
		internal List<DiagArea> _alDiagAreas = new List<DiagArea>();
		/// <summary>
		/// Entries filled by ImportSubsysDirIndex, one per Subsys_Dir_Index line.
		/// </summary>
		readonly List<SubsysDirIndex> _alSubsysDirIndex = new List<SubsysDirIndex>();
		readonly List<Module> _alModules = new List<Module>();
		/// <summary>
		/// Values of the device-level *_alarm_supp keywords; the field below records which of these
		/// keywords actually appeared.
		/// </summary>
		readonly AlarmStatus _alarmSupport = new AlarmStatus();
		readonly AlarmStatus _alarmSupportDefined = new AlarmStatus();
		/// <summary>
		/// Values of the device-level *_alarm_required keywords; whether each one appeared is not
		/// tracked.
		/// </summary>
		readonly AlarmStatus _alarmRequirement = new AlarmStatus();
		/// <summary>
		/// Device-level channel diagnostic texts and help texts, keyed by channel error type
		/// number.
		/// </summary>
		internal ChannelDiag _channelDiag = new ChannelDiag();
		/// <summary>
		/// UnitDiagType blocks keyed by their type byte; a later block with the same type replaces
		/// the earlier one.
		/// </summary>
		internal Dictionary<byte, UnitDiagType> _unitDiagTypes = new Dictionary<byte, UnitDiagType>();
		/// <summary>
		/// Starts as an empty definition. ImportSlotDefinition replaces it only after a
		/// SlotDefinition block has been read through its end keyword.
		/// </summary>
		SlotDefinition _slotDefinition = new SlotDefinition();
		
		/// <summary>
		/// Errors from GetCulture here go to errorLog, because DevdescConverterMessages cannot be
		/// assigned before construction has finished.
		/// </summary>
		internal GsdFile(Stream stream, string stFile, ErrorLog errorLog)
		{
			_stream = stream;
			_stFileName = stFile;
			_errorLog = errorLog;
			_stCulture = GetCulture(stFile);
			// Fills the static list of all baudrates once per process; later calls return at once
			// because the list is non-empty.
			InitBaudrates();
		}
		
		public IDeviceDescriptionConverterMessages DevdescConverterMessages
		{
			get { return _devdescConverterMessages; }
			set { _devdescConverterMessages = value; }
		}
		
		/// <summary>
		/// ISO-8859-1 maps each byte to exactly one character. The foreach pulls keywords lazily,
		/// so each ImportDefinition call must leave the scanner at the start of the next line
		/// before the enumerator reads the next token.
		/// </summary>
		internal void Import()
		{
			StreamReader reader = new StreamReader(_stream, Encoding.GetEncoding("iso-8859-1"));	
			scanner = new GsdScanner(reader);
			IEnumerable<string> enumerable = NextParameter(scanner);
			foreach(string stKeyword in enumerable)
				ImportDefinition(stKeyword, scanner);
		}
		
		/// <summary>
		/// Iterator that yields one keyword per line until end of file and ends without an error
		/// there. GetNextParameter does the same for a single keyword but throws at end of file.
		/// </summary>
		internal IEnumerable<string> NextParameter(GsdScanner scanner)
		{
			// Runs once, before the first keyword is requested. It reports and drops anything left
			// on a partly read line.
			if (!scanner.StartOfLine)
			{
				AddError(scanner.CreateErrorNoLineStart());
				scanner.SkipLine();
			}
			
			while (!scanner.EndOfFile)
			{
				GsdToken token = scanner.NextToken(true);
				switch (token.TokenType)
				{
					// Blank lines produce only an end-of-line token and are passed over without an
					// error.
					case GsdTokenType.EndOfLine:
						// Empty line
						break;
					
					case GsdTokenType.Keyword:
						// Lowercasing makes keyword matching case-insensitive, so "Vendor_Name"
						// and "VENDOR_NAME" reach the same switch case. Interning lets equal
						// keywords share one string instance.
						string stKeyword = token.String.ToLowerInvariant();
						stKeyword = String.Intern(stKeyword);
						yield return stKeyword;
						break;
					
					// A line that starts with anything other than a keyword is reported and
					// skipped as a whole.
					default:
						AddError(CreateErrorInvalidLine(scanner));
						scanner.SkipLine();
						break;
				}
			}
		}
		
		internal string FileName
		{
			get
			{
				return _stFileName;
			}
		}
		
		internal string Culture
		{
			get
			{
				return _stCulture;
			}
		}
		
		internal long RevisionNumber
		{
			get { return GetLongProperty("revision_number", 0); }
		}

		internal string Revision
		{
			get { return GetStringProperty("revision", ""); }
		}

		internal string SWRelease
		{
			get { return GetStringProperty("software_release", ""); }
		}

		internal string HWRelease
		{
			get { return GetStringProperty("hardware_release", ""); }
		}

		internal long IdentNumber
		{
			get { return GetLongProperty("ident_number", 0); }
		}
		
		internal long StationType
		{
			get { return GetLongProperty("station_type", 0); }
		}

		internal string ModelName
		{
			get { return GetStringProperty("model_name", ""); }
		}

		internal string DeviceImage
		{
			get { return GetStringProperty("bitmap_device", ""); }
		}

		/// <summary>
		/// Looks in the GSD file's own directory for the Bitmap_Device name, first with ".dib" and
		/// then with ".bmp". For Bitmap_Device = "ABC" it tries ABC.dib and then ABC.bmp beside the
		/// GSD file. It returns null when neither exists or no bitmap is declared.
		/// </summary>
		internal string DeviceImagePath
		{
			get
			{
				string stBitmap = DeviceImage;
				if (stBitmap != null && stBitmap.Length > 0)
				{
					string stDir = Utilities.LongPath.GetDirectoryName(FileName);

					//Test ob image im Verzeichnis liegt
					string stPath = Utilities.LongPath.Combine(stDir, stBitmap + ".dib");
					if (Utilities.LongPathFile.Exists(stPath))
						return stPath;

					stPath = Utilities.LongPath.Combine(stDir, stBitmap + ".bmp");
					if (Utilities.LongPathFile.Exists(stPath))
						return stPath;
				}
				
				return null;
			}
		}
		
		internal string OrderNumber
		{
			get { return GetStringProperty("ordernumber", ""); }
		}

		internal string VendorName
		{
			get { return GetStringProperty("vendor_name", ""); }
		}

		/// <summary>
		/// Slave_Family is stored as the main number plus optional "@" groups by
		/// ReadSlaveFamilyProperty, and only the main number is returned. For example, "3@A@B"
		/// gives "3", and an absent keyword gives "0".
		/// </summary>
		internal string SlaveType
		{
			get { return GetStringProperty("slave_family", "0").Split('@')[0]; }
		}

		/// <summary>
		/// Only the low byte of GSD_Revision is kept; the value is 0 when the keyword is absent.
		/// </summary>
		internal byte GsdRevision
		{
			get { return (byte)(GetLongProperty("gsd_revision", 0) & 0xFF); }
		}

		/// <summary>
		/// From revision 3 on, the explicit DPV1_Slave keyword decides. For older files it is the
		/// top bit of the first User_Prm_Data byte. A first byte of 0x80 gives true, 0x7F gives
		/// false, and empty or absent User_Prm_Data gives false.
		/// </summary>
		internal bool IsDPV1Slave
		{
			get
			{
				if (GetLongProperty("gsd_revision", 0) >= 3)
					return _bDPV1Slave;
				else
					return UserPrmData.Length > 0 && ((UserPrmData[0] >> 7) & 0x01) == 1;
			}
		}

		internal bool IsModularStation
		{
			get { return GetBoolProperty("modular_station", false); }
		}

		internal byte[] UserPrmData
		{
			get { return (byte[])GetProperty("user_prm_data", new byte[0]); }
		}

		internal long MaxUserPrmDataLen
		{
			get { return GetLongProperty("max_user_prm_data_len", 0); }
		}
		
		/// <summary>
		/// Defaults to 6 when Max_Diag_Data_Len is absent; HasMaxDiagLen tells that default apart
		/// from an explicit 6.
		/// </summary>
		internal long MaxDiagLen
		{
			get { return GetLongProperty("max_diag_data_len", 6); }
		}
		
		internal bool HasMaxDiagLen
		{
			get { return HasProperty("max_diag_data_len"); }
		}
		
		internal long MaxAlarmLen
		{
			get { return 0; }
		}

		/// <summary>
		/// Data length plus 4. A DPV1 slave uses C1_Max_Data_Len, defaulting to 240, and any other
		/// slave uses 240. A DPV1 slave with C1_Max_Data_Len = 100 gives 104, and a non-DPV1 slave
		/// gives 244.
		/// </summary>
		internal long MaxChannelDataLength
		{
			get { return (IsDPV1Slave ? GetLongProperty("c1_max_data_len", 240) : 240) + 4; }
		}

		internal long DiagUpdDelay
		{
			get { return GetLongProperty("diag_update_delay", 0); }
		}

		internal long AlarmMode
		{
			get { return 0; }
		}

		internal long C1Timeout
		{
			get { return GetLongProperty("c1_response_timeout", 0); }
		}

		internal bool ExtraAlarmSAP
		{
			get { return GetBoolProperty("extra_alarm_sap_supp", false); }
		}

		internal bool Dpv1DataTypes
		{
			get { return GetBoolProperty("dpv1_data_types", false); }
		}

		internal bool WatchDogBase1ms
		{
			get { return GetBoolProperty("wd_base_1ms_supp", false); }
		}
		
		internal bool IsochronModeRequired
		{
			get { return GetBoolProperty("isochron_mode_required", false); }
		}

      internal bool PrmCmd
      {
			get { return GetBoolProperty("prmcmd_supp", false); }
      }

      internal bool PrmStructure
      {
			get { return GetBoolProperty("prm_block_structure_supp", false); }
      }

      internal bool CheckCfgMode 
      {
			get { return GetBoolProperty("check_cfg_mode", false); }
      }

      internal AlarmStatus AlarmSupport 
      {
			get { return _alarmSupport; }
      }

      internal AlarmStatus AlarmSupportDefined
      {
			get { return _alarmSupportDefined; }
      }

      internal bool PublisherEnable 
      {
			get { return GetBoolProperty("publisher_supp", false); }
      }

		internal bool FailSafe 
		{
			get { return GetBoolProperty("fail_safe", false); }
		}
		
		internal bool FailSafeRequired 
		{
			get { return GetBoolProperty("fail_safe_required", false); }
		}

		internal bool IsSyncModeSupported
		{
			get { return GetBoolProperty("sync_mode_supp", false); }
		}

		internal bool IsFreezeModeSupported
		{
			get { return GetBoolProperty("freeze_mode_supp", false); }
		}

		/// <summary>
		/// Returns -1 when Max_Slaves_Supp is absent; MinPollTimeout below uses -1 the same way.
		/// </summary>
		internal int MaxSlavesSupported
		{
			get { return (int)GetLongProperty("max_slaves_supp", -1); }
		}
      
      /// <summary>
      /// A modular station must declare Max_Module as at least 1, otherwise this getter throws
      /// GsdException to its caller rather than logging through AddError. A non-modular station
      /// always yields 0.
      /// </summary>
      internal int MaxModules
      {
			get {
				if (IsModularStation)
				{
					int iMaxModules = (int)GetLongProperty("max_module", -1);
					if (iMaxModules < 1)
						throw new GsdException("A modular station has to define the max. number of modules");
					return iMaxModules;
				}
				
				return 0;
			}
      }

      internal int MinPollTimeout 
      {
			get { return (int)GetLongProperty("min_poll_timeout", -1); }
      }

      /// <summary>
      /// Returns null for a reference number that no PrmText block defined.
      /// </summary>
      internal PrmText GetPrmText(ushort usReferenceNumber)
      {
			PrmText prmText = null;
			
			if (_htPrmTexts.TryGetValue(usReferenceNumber, out prmText))
				return prmText;
			
			return null;
      }
      
      /// <summary>
      /// True when any device-level parameter source exists: ExtUserPrmData blocks, plain or F_
      /// const and ref entries, or a positive Max_User_Prm_Data_Len. The X_ lists and module-level
      /// entries are not part of this test.
      /// </summary>
      internal bool HasExtUserPrmData
      {
			get
			{
				return ExtUserPrmData.Count > 0 || ExtUserPrmDataConst.Count > 0 || ExtUserPrmDataRef.Count > 0 || MaxUserPrmDataLen > 0 || F_ExtUserPrmDataConst.Count > 0 || F_ExtUserPrmDataRef.Count > 0;
			}
      }
      
      internal List<ExtUserPrmDataConst> ExtUserPrmDataConst
      {
			get { return _alExtUserPrmDataConst; }
      }
      
      internal List<ExtUserPrmDataRef> ExtUserPrmDataRef
      {
			get { return _alExtUserPrmDataRef; }
      }

      internal List<ExtUserPrmDataConst> F_ExtUserPrmDataConst
      {
			get { return _alFExtUserPrmDataConst; }
      }
      
      internal List<ExtUserPrmDataRef> F_ExtUserPrmDataRef
      {
			get { return _alFExtUserPrmDataRef; }
      }

		internal long F_ParamDescCrc
	    {
			get { return GetLongProperty("f_paramdesccrc", 0); }
	    }


	    internal Dictionary<ushort, ExtUserPrmData> ExtUserPrmData
	    {
			get { return _extUserPrmData; }
	    }

	    /// <summary>
	    /// Slots from the last SlotDefinition block that was read through to its end keyword; this
	    /// is empty before any such block.
	    /// </summary>
	    internal Slot[] Slots
	    {
			get { return _slotDefinition.GetSlots(); }
	    }

	    internal List<Module> Modules
	    {
			get { return _alModules; }
	    }

	    internal IList<BaudrateType> SupportedBaudrates
	    {
			get { return _alSupportedBaudrates; }
	    }

	    /// <summary>
	    /// Static list of all eleven baudrates in ascending order, shared by every instance and
	    /// filled on first use by InitBaudrates.
	    /// </summary>
	    private static List<BaudrateType> s_alBaudrates = new List<BaudrateType>();

	    internal static IList<BaudrateType> Baudrates
	    {
			get {
				InitBaudrates();
				return s_alBaudrates;
			}
	    }

	    /// <summary>
	    /// The first supported baudrate in file order, or BaudrateType.Invalid when the file
	    /// declared none.
	    /// </summary>
	    internal BaudrateType DefaultBaudrate 
	    {
			get
			{
				if (_alSupportedBaudrates.Count > 0)
					return _alSupportedBaudrates[0];
				
				return BaudrateType.Invalid;
			}
	    }

	    /// <summary>
	    /// Returns -1 for a baudrate without a MaxTsdr entry. The value is unboxed as long first
	    /// because it was stored as a boxed long, and unboxing it directly to int would throw
	    /// InvalidCastException. GetTrdy, GetTqui, GetTset and GetTsdi below follow the same
	    /// pattern.
	    /// </summary>
	    internal int GetMaxTsdr(BaudrateType baudrate)
	    {
			if (_htMaxTsdr.ContainsKey(baudrate))
				return (int)((long)_htMaxTsdr[baudrate]);
			
			return -1;
	    }
		
		internal int GetTrdy(BaudrateType baudrate)
	    {
			if (_htTrdy.ContainsKey(baudrate))
				return (int)((long)_htTrdy[baudrate]);
			
			return -1;
	    }
		
		internal int GetTqui(BaudrateType baudrate)
	    {
			if (_htTqui.ContainsKey(baudrate))
				return (int)((long)_htTqui[baudrate]);
			
			return -1;
	    }
		
		internal int GetTset(BaudrateType baudrate)
	    {
			if (_htTset.ContainsKey(baudrate))
				return (int)((long)_htTset[baudrate]);
			
			return -1;
	    }
		
		internal int GetTsdi(BaudrateType baudrate)
	    {
			if (_htTsdi.ContainsKey(baudrate))
				return (int)((long)_htTsdi[baudrate]);
			
			return -1;
	    }
		
	    /// <summary>
	    /// The Count check makes repeated calls harmless, so both the constructor and the Baudrates
	    /// getter can call this method.
	    /// </summary>
	    private static void InitBaudrates()
	    {
			if (s_alBaudrates.Count > 0)
				return;
			
			s_alBaudrates.Add(BaudrateType.k009_6);
			s_alBaudrates.Add(BaudrateType.k019_2);
			s_alBaudrates.Add(BaudrateType.k031_25);
			s_alBaudrates.Add(BaudrateType.k045_45);
			s_alBaudrates.Add(BaudrateType.k093_75);
			s_alBaudrates.Add(BaudrateType.k187_5);
			s_alBaudrates.Add(BaudrateType.k500_0);
			s_alBaudrates.Add(BaudrateType.m01_5);
			s_alBaudrates.Add(BaudrateType.m03_0);
			s_alBaudrates.Add(BaudrateType.m06_0);
			s_alBaudrates.Add(BaudrateType.m12_0);
	    }
		
		/// <summary>
		/// The unbox to long works because numeric keywords are stored by ReadNumberProperty as
		/// boxed long and the default is boxed as long too. A keyword stored with another type
		/// would throw InvalidCastException here. The string and bool getters below follow the same
		/// pattern.
		/// </summary>
		internal long GetLongProperty(string stName, long lDefault)
		{
			return (long)GetProperty(stName, lDefault);
		}
		
		string GetStringProperty(string stName, string stDefault)
		{
			return (string)GetProperty(stName, stDefault);
		}
		
		internal bool GetBoolProperty(string stName, bool bDefault)
		{
			return (bool)GetProperty(stName, bDefault);
		}
		
		/// <summary>
		/// Returns the stored value when the keyword was parsed and oDefault otherwise, so callers
		/// cannot tell an explicit value equal to the default from an absent keyword; HasProperty
		/// answers that.
		/// </summary>
		internal object GetProperty(string stName, object oDefault)
		{
			object oValue = null;
			
			if (_htProperties.TryGetValue(stName, out oValue))
				return oValue;
			
			return oDefault;
		}
		
		internal bool HasProperty(string stName)
		{
			return _htProperties.ContainsKey(stName);
		}
		
		/// <summary>
		/// Returns the current raw line with everything from a ';' onwards removed, as long as the
		/// ';' is not in the first column, and then trimmed. For example, "Unsigned8 1 0-3 ; mode"
		/// becomes "Unsigned8 1 0-3". ReadExtUserPrmDataValues uses it to keep the value range
		/// text.
		/// </summary>
		string GetEffectiveLine(GsdScanner scanner)
		{
			string stLine = scanner.LineContent;
			
			// Remove comments
			int iPos = stLine.IndexOf(';');
			if (iPos > 0)
				stLine = stLine.Substring(0, iPos);
			
			return stLine.Trim();
		}
		
		/// <summary>
		/// Single-keyword form of NextParameter, used inside blocks. It skips blank and invalid
		/// lines and throws at end of file, because an unterminated block cannot be finished; the
		/// block loops rely on that exception to stop.
		/// </summary>
		string GetNextParameter(GsdScanner scanner)
		{
			if (!scanner.StartOfLine)
			{
				AddError(scanner.CreateErrorNoLineStart());
				scanner.SkipLine();
			}
			
			while (!scanner.EndOfFile)
			{
				GsdToken token = scanner.NextToken(true);
				switch (token.TokenType)
				{
					case GsdTokenType.EndOfLine:
						// Empty line
						break;
					
					case GsdTokenType.Keyword:
						return String.Intern(token.String.ToLowerInvariant());
					
					default:
						AddError(CreateErrorInvalidLine(scanner));
						scanner.SkipLine();
						break;
				}
			}
			
			throw CreateErrorEOF(scanner, String.Empty);
		}

		/// <summary>
		/// Each case must consume its own line, or its whole block, so the next keyword starts at a
		/// line start. Any GsdException is logged and the rest of the line is dropped, which keeps
		/// one faulty entry from affecting the lines after it.
		/// </summary>
		private void ImportDefinition(string stKeyword, GsdScanner scanner)
		{
			try
			{
				BaudrateType baudrate;
				
				switch (stKeyword)
				{
					// General Specification
					case "prmtext":
						ImportPrmText(scanner);
						break;

					case "extuserprmdata":
						ImportExtUserPrmData(scanner);
						break;
					
					// File Information
					case "gsd_revision":
						// Simple keywords are stored under their lowercased name; a keyword that
						// repeats keeps only its last value.
						_htProperties[stKeyword] = ReadNumberProperty(scanner);
						break;
					case "vendor_name":
						_htProperties[stKeyword] = ReadStringProperty(scanner);
						break;
					case "model_name":
						_htProperties[stKeyword] = ReadStringProperty(scanner);
						break;
					case "revision":
						_htProperties[stKeyword] = ReadStringProperty(scanner);
						break;
					case "revision_number":
						_htProperties[stKeyword] = ReadNumberProperty(scanner);
						break;
					case "ident_number":
						_htProperties[stKeyword] = ReadNumberProperty(scanner);
						break;
					case "protocol_ident":
						_htProperties[stKeyword] = ReadNumberProperty(scanner);
						break;
					case "station_type":
						_htProperties[stKeyword] = ReadNumberProperty(scanner);
						break;
					case "fms_supp":
						_htProperties[stKeyword] = ReadBooleanProperty(scanner);
						break;
					case "hardware_release":
						_htProperties[stKeyword] = ReadStringProperty(scanner);
						break;
					case "software_release":
						_htProperties[stKeyword] = ReadStringProperty(scanner);
						break;
					case "info_text":
						_htProperties[stKeyword] = ReadStringProperty(scanner);
						break;

					// Physical Interface
					case "9.6_supp":
						// A baudrate is added only when its value is 1; the value 0 leaves the
						// list unchanged.
						if(ReadBooleanProperty(scanner))
							_alSupportedBaudrates.Add(BaudrateType.k009_6);
						break;
					case "19.2_supp":
						if(ReadBooleanProperty(scanner))
							_alSupportedBaudrates.Add(BaudrateType.k019_2);
						break;
					case "31.25_supp":
						if(ReadBooleanProperty(scanner))
							_alSupportedBaudrates.Add(BaudrateType.k031_25);
						break;
					case "45.45_supp":
						if(ReadBooleanProperty(scanner))
							_alSupportedBaudrates.Add(BaudrateType.k045_45);
						break;
					case "93.75_supp":
						if(ReadBooleanProperty(scanner))
							_alSupportedBaudrates.Add(BaudrateType.k093_75);
						break;
					case "187.5_supp":
						if(ReadBooleanProperty(scanner))
							_alSupportedBaudrates.Add(BaudrateType.k187_5);
						break;
					case "500_supp":
						if(ReadBooleanProperty(scanner))
							_alSupportedBaudrates.Add(BaudrateType.k500_0);
						break;
					case "1.5m_supp":
						if(ReadBooleanProperty(scanner))
							_alSupportedBaudrates.Add(BaudrateType.m01_5);
						break;
					case "3m_supp":
						if(ReadBooleanProperty(scanner))
							_alSupportedBaudrates.Add(BaudrateType.m03_0);
						break;
					case "6m_supp":
						if(ReadBooleanProperty(scanner))
							_alSupportedBaudrates.Add(BaudrateType.m06_0);
						break;
					case "12m_supp":
						if(ReadBooleanProperty(scanner))
							_alSupportedBaudrates.Add(BaudrateType.m12_0);
						break;

					// MaxTsdrx
					case "maxtsdr_9.6":
						// MaxTsdr values are keyed by baudrate, so GetMaxTsdr can look up the rate
						// chosen for the bus.
						_htMaxTsdr[BaudrateType.k009_6] = ReadNumberProperty(scanner);
						break;
					case "maxtsdr_19.2":
						_htMaxTsdr[BaudrateType.k019_2] = ReadNumberProperty(scanner);
						break;
					case "maxtsdr_31.25":
						_htMaxTsdr[BaudrateType.k031_25] = ReadNumberProperty(scanner);
						break;
					case "maxtsdr_45.45":
						_htMaxTsdr[BaudrateType.k045_45] = ReadNumberProperty(scanner);
						break;
					case "maxtsdr_93.75":
						_htMaxTsdr[BaudrateType.k093_75] = ReadNumberProperty(scanner);
						break;
					case "maxtsdr_187.5":
						_htMaxTsdr[BaudrateType.k187_5] = ReadNumberProperty(scanner);
						break;
					case "maxtsdr_500":
						_htMaxTsdr[BaudrateType.k500_0] = ReadNumberProperty(scanner);
						break;
					case "maxtsdr_1.5m":
						_htMaxTsdr[BaudrateType.m01_5] = ReadNumberProperty(scanner);
						break;
					case "maxtsdr_3m":
						_htMaxTsdr[BaudrateType.m03_0] = ReadNumberProperty(scanner);
						break;
					case "maxtsdr_6m":
						_htMaxTsdr[BaudrateType.m06_0] = ReadNumberProperty(scanner);
						break;
					case "maxtsdr_12m":
						_htMaxTsdr[BaudrateType.m12_0] = ReadNumberProperty(scanner);
						break;
						
					// Physical Interface
					case "redundancy":
						_htProperties[stKeyword] = ReadBooleanProperty(scanner);
						break;
					case "repeater_ctrl_sig":
						_htProperties[stKeyword] = ReadNumberProperty(scanner);
						break;
					case "24v_pins":
						_htProperties[stKeyword] = ReadNumberProperty(scanner);
						break;
					case "implementation_type":
						_htProperties[stKeyword] = ReadStringProperty(scanner);
						break;

					// General Device Description
					case "bitmap_device":
						_htProperties[stKeyword] = ReadStringProperty(scanner);
						break;
					case "bitmap_diag":
						_htProperties[stKeyword] = ReadStringProperty(scanner);
						break;
					case "bitmap_sf":
						_htProperties[stKeyword] = ReadStringProperty(scanner);
						break;
					case "ordernumber":
						_htProperties[stKeyword] = ReadStringProperty(scanner);
						break;

					// DP-Master Description
					case "master_freeze_mode_supp":
						_htProperties[stKeyword] = ReadBooleanProperty(scanner);
						break;
					case "master_sync_mode_supp":
						_htProperties[stKeyword] = ReadBooleanProperty(scanner);
						break;
					case "master_fail_safe_supp":
						_htProperties[stKeyword] = ReadBooleanProperty(scanner);
						break;
					case "download_supp":
						_htProperties[stKeyword] = ReadBooleanProperty(scanner);
						break;
					case "upload_supp":
						_htProperties[stKeyword] = ReadBooleanProperty(scanner);
						break;
					case "act_para_brct_supp":
						_htProperties[stKeyword] = ReadBooleanProperty(scanner);
						break;
					case "act_param_supp":
						_htProperties[stKeyword] = ReadBooleanProperty(scanner);
						break;
					case "max_mps_length":
						_htProperties[stKeyword] = ReadNumberProperty(scanner);
						break;
					case "max_lsdu_mm":
						_htProperties[stKeyword] = ReadNumberProperty(scanner);
						break;
					case "max_lsdu_ms":
						_htProperties[stKeyword] = ReadNumberProperty(scanner);
						break;
					case "min_poll_timeout":
						_htProperties[stKeyword] = ReadNumberProperty(scanner);
						break;
					case "las_len":
						_htProperties[stKeyword] = ReadNumberProperty(scanner);
						break;
					case "max_slaves_supp":
						_htProperties[stKeyword] = ReadNumberProperty(scanner);
						break;
					case "max_master_input_len":
						_htProperties[stKeyword] = ReadNumberProperty(scanner);
						break;
					case "max_master_output_len":
						_htProperties[stKeyword] = ReadNumberProperty(scanner);
						break;
					case "max_master_data_len":
						_htProperties[stKeyword] = ReadNumberProperty(scanner);
						break;

					// DPV1 Master
					case "dpv1_master":
						_htProperties[stKeyword] = ReadBooleanProperty(scanner);
						break;
					case "dpv1_conformance_class":
						_htProperties[stKeyword] = ReadNumberProperty(scanner);
						break;
					case "c1_master_read_write_supp":
						_htProperties[stKeyword] = ReadBooleanProperty(scanner);
						break;
					case "master_dpv1_alarm_supp":
						_htProperties[stKeyword] = ReadBooleanProperty(scanner);
						break;
					case "master_diagnostic_alarm_supp":
						_htProperties[stKeyword] = ReadBooleanProperty(scanner);
						break;
					case "master_process_alarm_supp":
						_htProperties[stKeyword] = ReadBooleanProperty(scanner);
						break;
					case "master_pull_plug_alarm_supp":
						_htProperties[stKeyword] = ReadBooleanProperty(scanner);
						break;
					case "master_status_alarm_supp":
						_htProperties[stKeyword] = ReadBooleanProperty(scanner);
						break;
					case "master_update_alarm_supp":
						_htProperties[stKeyword] = ReadBooleanProperty(scanner);
						break;
					case "master_manufacturer_specific_alarm_supp":
						_htProperties[stKeyword] = ReadBooleanProperty(scanner);
						break;
					case "master_extra_alarm_sap_supp":
						_htProperties[stKeyword] = ReadBooleanProperty(scanner);
						break;
					case "master_alarm_sequence_mode":
						_htProperties[stKeyword] = ReadNumberProperty(scanner);
						break;
					case "master_alarm_type_mode_supp":
						_htProperties[stKeyword] = ReadBooleanProperty(scanner);
						break;
					case "x_master_prm_sap_supp":
						_htProperties[stKeyword] = ReadBooleanProperty(scanner);
						break;
					case "dxb_master_supp":
						_htProperties[stKeyword] = ReadBooleanProperty(scanner);
						break;

					// Isochronous Mode Master
					case "isochron_mode_synchronised":
						_htProperties[stKeyword] = ReadNumberProperty(scanner);
						break;

					// Slave Properties
					case "freeze_mode_supp":
						_htProperties[stKeyword] = ReadBooleanProperty(scanner);
						break;
					case "sync_mode_supp":
						_htProperties[stKeyword] = ReadBooleanProperty(scanner);
						break;
					case "auto_baud_supp":
						_htProperties[stKeyword] = ReadBooleanProperty(scanner);
						break;
					case "set_slave_add_supp":
						_htProperties[stKeyword] = ReadBooleanProperty(scanner);
						break;
					case "user_prm_data_len":
						_htProperties[stKeyword] = ReadNumberProperty(scanner);
						break;
					case "user_prm_data":
						// Stored as byte[]; UserPrmData reads it, and so does IsDPV1Slave for
						// files older than revision 3.
						_htProperties[stKeyword] = ReadOctetStringProperty(scanner);
						break;
					case "min_slave_intervall":
						_htProperties[stKeyword] = ReadNumberProperty(scanner);
						break;
					case "modular_station":
						_htProperties[stKeyword] = ReadBooleanProperty(scanner);
						break;
					case "max_module":
						_htProperties[stKeyword] = ReadNumberProperty(scanner);
						break;
					case "max_input_len":
						_htProperties[stKeyword] = ReadNumberProperty(scanner);
						break;
					case "max_output_len":
						_htProperties[stKeyword] = ReadNumberProperty(scanner);
						break;
					case "max_data_len":
						_htProperties[stKeyword] = ReadNumberProperty(scanner);
						break;
					case "fail_safe":
						_htProperties[stKeyword] = ReadBooleanProperty(scanner);
						break;
					case "fail_safe_required":
						_htProperties[stKeyword] = ReadBooleanProperty(scanner);
						break;
					case "diag_update_delay":
						_htProperties[stKeyword] = ReadNumberProperty(scanner);
						break;
					case "max_diag_data_len":
						_htProperties[stKeyword] = ReadNumberProperty(scanner);
						break;
					case "modul_offset":
						_htProperties[stKeyword] = ReadNumberProperty(scanner);
						break;
					case "max_user_prm_data_len":
						_htProperties[stKeyword] = ReadNumberProperty(scanner);
						break;
					case "slave_family":
						// Stored as the full text, including any "@" groups, for SlaveType to
						// split.
						_htProperties[stKeyword] = ReadSlaveFamilyProperty(scanner);
						break;
					case "prm_block_structure_supp":
						_htProperties[stKeyword] = ReadBooleanProperty(scanner);
						break;
					case "prm_block_structure_req":
						_htProperties[stKeyword] = ReadBooleanProperty(scanner);
						break;
					case "jokerblock_supp":
						_htProperties[stKeyword] = ReadBooleanProperty(scanner);
						break;
					case "jokerblock_type":
						ImportJokerBlock(scanner);
						break;
					case "prmcmd_supp":
						_htProperties[stKeyword] = ReadBooleanProperty(scanner);
						break;
					case "slave_max_switch_over_time":
						_htProperties[stKeyword] = ReadNumberProperty(scanner);
						break;
					case "slave_redundancy_supp":
						_htProperties[stKeyword] = ReadNumberProperty(scanner);
						break;
					case "ident_maintenance_supp":
						_htProperties[stKeyword] = ReadBooleanProperty(scanner);
						break;
					case "time_sync_supp":
						_htProperties[stKeyword] = ReadBooleanProperty(scanner);
						break;

					// DPV1 Slave
					case "dpv1_slave":
						// Kept in the field for IsDPV1Slave and also in the dictionary, so
						// HasProperty sees the keyword.
						_bDPV1Slave = ReadBooleanProperty(scanner);
						_htProperties[stKeyword] = _bDPV1Slave;
						break;
					case "c1_read_write_supp":
						_htProperties[stKeyword] = ReadBooleanProperty(scanner);
						break;
					case "c2_read_write_supp":
						_htProperties[stKeyword] = ReadBooleanProperty(scanner);
						break;
					case "c1_max_data_len":
						_htProperties[stKeyword] = ReadNumberProperty(scanner);
						break;
					case "c2_max_data_len":
						_htProperties[stKeyword] = ReadNumberProperty(scanner);
						break;
					case "c1_response_timeout":
						_htProperties[stKeyword] = ReadNumberProperty(scanner);
						break;
					case "c2_response_timeout":
						_htProperties[stKeyword] = ReadNumberProperty(scanner);
						break;
					case "c1_read_write_required":
						_htProperties[stKeyword] = ReadBooleanProperty(scanner);
						break;
					case "c2_read_write_required":
						_htProperties[stKeyword] = ReadBooleanProperty(scanner);
						break;
					case "c2_max_count_channels":
						_htProperties[stKeyword] = ReadNumberProperty(scanner);
						break;
					case "max_initiate_pdu_length":
						_htProperties[stKeyword] = ReadNumberProperty(scanner);
						break;
					case "extra_alarm_sap_supp":
						_htProperties[stKeyword] = ReadBooleanProperty(scanner);
						break;
					case "alarm_sequence_mode_count":
						_htProperties[stKeyword] = ReadNumberProperty(scanner);
						break;
					case "alarm_type_mode_supp":
						_htProperties[stKeyword] = ReadBooleanProperty(scanner);
						break;
					case "dpv1_data_types":
						_htProperties[stKeyword] = ReadBooleanProperty(scanner);
						break;
					case "wd_base_1ms_supp":
						_htProperties[stKeyword] = ReadBooleanProperty(scanner);
						break;
					case "check_cfg_mode":
						_htProperties[stKeyword] = ReadBooleanProperty(scanner);
						break;
					
					// Diagnostic Coding
					case "unit_diag_bit":
						// The four unit diagnostic bit keywords differ only in two flags passed to
						// ImportDiagBit: whether the text is help text, and whether it applies
						// when the bit is set or when it is not set.
						ImportDiagBit(scanner, _htDiagBits, false, true);
						break;
					case "unit_diag_not_bit":
						ImportDiagBit(scanner, _htDiagBits, false, false);
						break;
					case "unit_diag_bit_help":
						ImportDiagBit(scanner, _htDiagBits, true, true);
						break;
					case "unit_diag_not_bit_help":
						ImportDiagBit(scanner, _htDiagBits, true, false);
						break;
					case "unit_diag_area":
						ImportUnitDiagArea(scanner, _alDiagAreas);
						break;
					case "channel_diag":
						ImportChannelDiag(scanner, _channelDiag, false);
						break;
					case "channel_diag_help":
						ImportChannelDiag(scanner, _channelDiag, true);
						break;
					case "unitdiagtype":
						// The block reader returns only after it reaches EndUnitDiagType; the
						// result is then keyed by its type byte.
						UnitDiagType unitDiagType = ImportUnitDiagType(scanner);
						_unitDiagTypes[unitDiagType.type] = unitDiagType;
						break;
					case "ext_user_prm_data_const":
						ImportExtUserPrmDataConst(scanner, _alExtUserPrmDataConst);
						break;
					case "ext_user_prm_data_ref":
						ImportExtUserPrmDataRef(scanner, _alExtUserPrmDataRef);
						break;
					
					// DPV1 CPU
					case "x_prm_sap_supp":
						_htProperties[stKeyword] = ReadBooleanProperty(scanner);
						break;
					case "x_max_user_prm_data_len":
						_htProperties[stKeyword] = ReadNumberProperty(scanner);
						break;
					case "x_ext_user_prm_data_ref":
						ImportExtUserPrmDataRef(scanner, _alXExtUserPrmDataRef);
						break;
					case "x_ext_user_prm_data_const":
						ImportExtUserPrmDataConst(scanner, _alXExtUserPrmDataConst);
						break;
					case "x_prm_block_structure_supp":
						_htProperties[stKeyword] = ReadBooleanProperty(scanner);
						break;
					case "f_ext_user_prm_data_ref":
						ImportExtUserPrmDataRef(scanner, _alFExtUserPrmDataRef);
						break;
					case "f_ext_user_prm_data_const":
						ImportExtUserPrmDataConst(scanner, _alFExtUserPrmDataConst);
						break;
					case "f_paramdesccrc":
						_htProperties[stKeyword] = ReadNumberProperty(scanner);
						break;
					
					// Module Definitions
					case "module":
						ImportModule(scanner);
						break;
					case "slotdefinition":
						ImportSlotDefinition(scanner);
						break;
					
					// Physical Interface
					case "physical_interface":
						ImportPhysicalInterfaceDefinition(scanner);
						break;
					
					// Directory Structure
					case "subsys_dir_index":
						ImportSubsysDirIndex(scanner);
						break;
					
					// ChapterX Isochronous Mode
					case "isochron_mode_supp":
						_htProperties[stKeyword] = ReadBooleanProperty(scanner);
						break;
					case "isochron_mode_required":
						_htProperties[stKeyword] = ReadBooleanProperty(scanner);
						break;
					case "t_pll_w_max":
						_htProperties[stKeyword] = ReadNumberProperty(scanner);
						break;
					case "tbase_dp":
						_htProperties[stKeyword] = ReadNumberProperty(scanner);
						break;
					case "tdp_min":
						_htProperties[stKeyword] = ReadNumberProperty(scanner);
						break;
					case "tdp_max":
						_htProperties[stKeyword] = ReadNumberProperty(scanner);
						break;
					case "tbase_io":
						_htProperties[stKeyword] = ReadNumberProperty(scanner);
						break;
					case "ti_min":
						_htProperties[stKeyword] = ReadNumberProperty(scanner);
						break;
					case "to_min":
						_htProperties[stKeyword] = ReadNumberProperty(scanner);
						break;
					
					// ChapterX Publisher/subscriber communication
					case "publisher_supp":
						_htProperties[stKeyword] = ReadBooleanProperty(scanner);
						break;
					case "subscriber_supp":
						_htProperties[stKeyword] = ReadBooleanProperty(scanner);
						break;
					case "dxb_max_link_count":
						_htProperties[stKeyword] = ReadNumberProperty(scanner);
						break;
					case "dxb_max_data_length":
						_htProperties[stKeyword] = ReadNumberProperty(scanner);
						break;
					case "dxb_subscribertable_block_location":
						_htProperties[stKeyword] = ReadNumberProperty(scanner);
						break;
					
					case "fixpresetmodules":
						_htProperties[stKeyword] = ReadBooleanProperty(scanner);
						break;
					
					default:
						// Unlisted keywords are first checked for the Trdy_, Tqui_, Tset_ and
						// Tsdi_ baudrate prefixes, then for alarm names ending in _supp or
						// _required. Required alarms get a throwaway AlarmStatus as their defined
						// set. For example, "Diagnostic_Alarm_supp = 1" sets bDiagnostic in both
						// _alarmSupport and _alarmSupportDefined.
						if(CheckBaudrateProperty(stKeyword, "trdy_", out baudrate))
							_htTrdy[baudrate] = ReadNumberProperty(scanner);
						else if (CheckBaudrateProperty(stKeyword, "tqui_", out baudrate))
							_htTqui[baudrate] = ReadNumberProperty(scanner);
						else if (CheckBaudrateProperty(stKeyword, "tset_", out baudrate))
							_htTset[baudrate] = ReadNumberProperty(scanner);
						else if (CheckBaudrateProperty(stKeyword, "tsdi_", out baudrate))
							_htTsdi[baudrate] = ReadNumberProperty(scanner);
						else if(!(CheckAlarmProperty(scanner, stKeyword, "_supp", _alarmSupport, _alarmSupportDefined)
						          || CheckAlarmProperty(scanner, stKeyword, "_required", _alarmRequirement, new AlarmStatus())))
						{
							// Keywords that match nothing are ignored without an error, and the
							// rest of their line is dropped.
							if (!scanner.StartOfLine)
								scanner.SkipLine();
						}
						break;
				}
			}
			catch(GsdException ex)
			{
				// CheckAlarmProperty and the number readers throw mid-line, so the line must be
				// skipped to realign with the next keyword.
				AddError(ex);

				if (!scanner.StartOfLine)
					scanner.SkipLine();
			}
		}
		
		/// <summary>
		/// Parses "Subsys_Dir_Index(index type) = subsystem type" and appends one entry per line.
		/// </summary>
		void ImportSubsysDirIndex(GsdScanner scanner)
		{
			SubsysDirIndex subsysDirIndex = new SubsysDirIndex();

			scanner.ReadSymbol(true, "(");
			subsysDirIndex.lTypeofIndex = scanner.ReadNumber(true);
			scanner.ReadSymbol(true, ")");
			subsysDirIndex.lTypeofSubsys = ReadNumberProperty(scanner);
			
			_alSubsysDirIndex.Add(subsysDirIndex);
		}

		/// <summary>
		/// Parses a Physical_Interface block. The header "= type" is followed by
		/// Transmission_Delay_&lt;rate&gt; and Reaction_Delay_&lt;rate&gt; lines until
		/// End_Physical_Interface. A bad body line is logged and skipped on its own.
		/// </summary>
		void ImportPhysicalInterfaceDefinition(GsdScanner scanner)
		{
			PhysicalInterface physicalInterface = new PhysicalInterface();
			string stKeyword = "";
			const string stEnd = "end_physical_interface";
			
			try
			{
				physicalInterface.lInterfaceType = ReadNumberProperty(scanner);

				// stKeyword is assigned before the loop so that the outer catch knows whether the
				// end keyword has already been reached.
				stKeyword = GetNextParameter(scanner);
				while(!stKeyword.Equals(stEnd))
				{
					try
					{
						BaudrateType baudrate;
						
						if(CheckBaudrateProperty(stKeyword, "transmission_delay_", out baudrate))
							physicalInterface.htTransmissionDelay[baudrate] = ReadNumberProperty(scanner);
						else if(CheckBaudrateProperty(stKeyword, "reaction_delay_", out baudrate))
							physicalInterface.htReactionDelay[baudrate] = ReadNumberProperty(scanner);
						else
							throw scanner.CreateErrorUnknownKeyword(stKeyword);
					}
					catch(GsdException ex)
					{
						AddError(ex);
						
						if (!scanner.StartOfLine)
							scanner.SkipLine();
					}
					
					stKeyword = GetNextParameter(scanner);
				}
				
				scanner.ReadEndOfLine(true);
			}
			catch(GsdException ex)
			{
				// After an error in the header or the block structure, recovery reads and skips
				// lines until the end keyword, so the block's body is not parsed as top-level
				// keywords.
				AddError(ex);
				
				if (!scanner.StartOfLine)
					scanner.SkipLine();
				
				while(!stKeyword.Equals(stEnd))
				{
					stKeyword = GetNextParameter(scanner);
					scanner.SkipLine();
				}
			}
		}
		
		/// <summary>
		/// Parses a SlotDefinition block of lines such as Slot(n) = "name" default followed by
		/// either min-max or a comma list. Slot(1) = "S1" 5 1-10 gives lNumber 1, default 5, lMin 1
		/// and lMax 10. Slot(2) = "S2" 3 3,4,7 gives lValues {3,4,7}.
		/// </summary>
		void ImportSlotDefinition(GsdScanner scanner)
		{
			const string stEnd = "endslotdefinition";
			string stKeyword = "";
			
			try
			{
				// Built separately and assigned only after the end keyword, so an aborted block
				// leaves the earlier slot definition in place.
				SlotDefinition newSlotDefinition = new SlotDefinition();
				
				scanner.ReadEndOfLine(true);
				stKeyword = GetNextParameter(scanner);
				while(!stKeyword.Equals(stEnd))
				{
					try
					{
						// Lines with other keywords are not consumed here; GetNextParameter then
						// reports their remainder as not starting a line and skips it.
						if(stKeyword.Equals("slot"))
						{
							scanner.ReadSymbol(true, "(");
							
							Slot slot = new Slot();
							slot.lNumber = scanner.ReadNumber(true);
							scanner.ReadSymbol(true, ")");
							scanner.ReadSymbol(true, "=");
							slot.stSlotName = scanner.ReadVisibleString(true);
							
							try
							{
								slot.lDefaultModule = scanner.ReadNumber(true);
							}
							catch(GsdException ex)
							{
								// Only an INVALID_LINE_N error triggers a second read of the
								// default module number. Other errors leave lDefaultModule at its
								// initial value and the line continues.
								if (ex.ErrorID == GsdErrorID.INVALID_LINE_N)
									slot.lDefaultModule = scanner.ReadNumber(true);
							}
							
							scanner.SkipWhitespace();
							// A slot line that ends after the default module declares no allowed
							// range or list.
							if (scanner.EndOfLine)
							{
								scanner.SkipLine();
							}
							else
							{
								long lValue = scanner.ReadNumber(true);
								GsdToken token = scanner.NextToken(true, true);
								// A '-' after the first number selects a range. Anything else
								// starts a list, where each ',' adds one more number.
								if (token.String.Equals("-"))
								{
									slot.lMin = lValue;
									slot.lMax = scanner.ReadNumber(true);
									token = scanner.NextToken(true);
								}
								else
								{
									ArrayList al = new ArrayList();
									al.Add(lValue);
									for(; token.String.Equals(","); token = scanner.NextToken(true))
										al.Add(scanner.ReadNumber(true));
									
									long[] allValues = new long[al.Count];
									al.CopyTo(allValues);
									slot.lValues = allValues;
								}
							
								// After a range or list, only end of line may follow; any further
								// token invalidates the slot line.
								if (token.TokenType != GsdTokenType.EndOfLine)
									throw new GsdException(GsdErrorID.INVALID_LINE_N, scanner.CurrentLine);
							}
							
							newSlotDefinition.AddSlot(slot);
						}
					}
					catch(GsdException ex)
					{
						AddError(ex);
						
						if (!scanner.StartOfLine)
							scanner.SkipLine();
					}
					
					stKeyword = GetNextParameter(scanner);
				}
				
				_slotDefinition = newSlotDefinition;
				scanner.ReadEndOfLine(true);
			}
			catch(GsdException ex)
			{
				AddError(ex);
				
				if (!scanner.StartOfLine)
					scanner.SkipLine();
				
				while(!stKeyword.Equals(stEnd))
				{
					stKeyword = GetNextParameter(scanner);
					scanner.SkipLine();
				}
			}
		}
		
		/// <summary>
		/// Parses a Module block: a header Module = "name" followed by an octet string, then body
		/// keywords until EndModule. The module gets Index equal to its zero-based position in
		/// _alModules. Without a bare reference number it gets the next negative counter value, so
		/// two unreferenced modules get -1 and -2.
		/// </summary>
		void ImportModule(GsdScanner scanner)
		{
			const string stEnd = "endmodule";
			
			// Reused by both reference checks below; it is only meaningful when ParseNumber
			// succeeds.
			long lRef = -1;
			Module module = null;
			string stKeyword;
			
			try
			{
				scanner.ReadSymbol(true, "=");
				string stName = scanner.ReadVisibleString(true);
				byte[] module_config = scanner.ReadOctetString();
				scanner.ReadEndOfLine(true);
				
				module = new Module(stName, module_config);

				stKeyword = GetNextParameter(scanner);

				bool bGotRef = false;
				
				// A bare number on the first body line is taken as the module's reference number.
				if (scanner.ParseNumber(stKeyword, out lRef))
				{
					scanner.ReadEndOfLine(true);
					stKeyword = GetNextParameter(scanner);
					module.Reference = lRef;
					bGotRef = true;
				}

				while (!stKeyword.Equals(stEnd))
				{
					try
					{
						switch (stKeyword)
						{
							case "info_text":
								module.SetProperty(stKeyword, ReadStringProperty(scanner));
								break;
							case "channel_diag":
								ImportChannelDiag(scanner, module.ChannelDiag, false);
								break;
							case "channel_diag_help":
								ImportChannelDiag(scanner, module.ChannelDiag, true);
								break;
							case "ext_user_prm_data_const":
								ImportExtUserPrmDataConst(scanner, module.ExtUserPrmDataConst);
								break;
							case "ext_user_prm_data_ref":
								ImportExtUserPrmDataRef(scanner, module.ExtUserPrmDataRef);
								break;
							case "x_ext_user_prm_data_const":
								ImportExtUserPrmDataConst(scanner, module.X_ExtUserPrmDataConst);
								break;
							case "x_ext_user_prm_data_ref":
								ImportExtUserPrmDataRef(scanner, module.X_ExtUserPrmDataRef);
								break;
							case "f_ext_user_prm_data_const":
								ImportExtUserPrmDataConst(scanner, module.F_ExtUserPrmDataConst);
								break;
							case "f_ext_user_prm_data_ref":
								ImportExtUserPrmDataRef(scanner, module.F_ExtUserPrmDataRef);
								break;
							case "ext_module_prm_data_len":
								module.SetProperty(stKeyword, ReadNumberProperty(scanner));
								break;
							case "x_ext_module_prm_data_len":
								module.SetProperty(stKeyword, ReadNumberProperty(scanner));
								break;
							case "f_paramdesccrc":
								module.F_ParamDescCrc = ReadNumberProperty(scanner);
								break;
							case "f_io_structuredesccrc":
								module.F_IO_StructureDescCRC = (uint)ReadNumberProperty(scanner);
								break;
							case "f_io_structuredescversion":
								module.F_IO_StructureDescVersion = (uint)ReadNumberProperty(scanner);
								break;
							case "f_ext_module_prm_data_len":
								module.F_ParamDataLen = ReadNumberProperty(scanner);
								break;
							case "data_area_beg":
								ImportDataArea(scanner, module);
								break;
							case "ident_maintenance_supp":
								module.SetProperty(stKeyword, ReadBooleanProperty(scanner));
								break;
							case "c1_read_write_supp":
								module.SetProperty(stKeyword, ReadBooleanProperty(scanner));
								break;
							case "c1_read_write_required":
								module.SetProperty(stKeyword, ReadBooleanProperty(scanner));
								break;
							case "subsys_module_dir_index":
								ImportSubsysModuleDirIndex(scanner, module);
								break;
							case "preset":
								module.SetProperty(stKeyword, ReadBooleanProperty(scanner));
								break;
							case "iparameterfile":
								module.SetProperty(stKeyword, ReadStringProperty(scanner));
								break;
							case "iparameterversion":
								module.SetProperty(stKeyword, ReadNumberProperty(scanner));
								break;
							default:
								// In the default branch, alarm keywords are checked first. Then a
								// bare number is accepted as the reference if none has been set
								// yet, so a reference can also appear later in the body. Anything
								// else is reported as an unknown keyword.
								if (CheckAlarmProperty(scanner, stKeyword, "_supp", module.AlarmSupport, module.AlarmSupportDefined)
								    || CheckAlarmProperty(scanner, stKeyword, "_required", module.AlarmRequired, new AlarmStatus()))
								{
									// nothing
								}
								else if (!bGotRef && scanner.ParseNumber(stKeyword, out lRef))
								{
									scanner.ReadEndOfLine(true);
									module.Reference = lRef;
									bGotRef = true;
								}
								else
								{
									AddError(scanner.CreateErrorUnknownKeyword(stKeyword));
									scanner.SkipLine();
								}
								break;
						}
					}
					catch(GsdException ex)
					{
						AddError(ex);
						
						if (!scanner.StartOfLine)
							scanner.SkipLine();
					}
					
					stKeyword = GetNextParameter(scanner);
				}

				// Drops whatever follows EndModule on its line.
				scanner.SkipLine();

				// Index is set before the add, so it equals the module's position in the list.
				module.Index = _alModules.Count;
				_alModules.Add(module);

				// Explicit references are stored as written; only modules without one draw from
				// the shared negative counter.
				if (!bGotRef)
				{
					module.Reference = _lNextModuleRef;
					_lNextModuleRef--;
				}
			}
			catch(GsdEndOfFileException ex)
			{
				// When the file ends inside the block, the module is not added because the add
				// above is never reached.
				AddError(ex);
			}
			catch(GsdEndOfBlockException ex)
			{
				// The module is discarded, and only the current line is dropped before the
				// top-level loop resumes.
				AddError(ex);
				if (!scanner.StartOfLine)
					scanner.SkipLine();
			}
			catch(GsdException ex)
			{
				// Other errors, typically in the header, skip ahead to EndModule. The do-while
				// reads at least one keyword, since stKeyword has no value yet at this point.
				AddError(ex);
				
				if (!scanner.StartOfLine)
					scanner.SkipLine();
				
				do
				{
					stKeyword = GetNextParameter(scanner);
				}
				while(!stKeyword.Equals(stEnd));
				scanner.SkipLine();
			}
		}
		
		/// <summary>
		/// Strips the postfix and matches one of six alarm names. Only on a match does it read the
		/// 0/1 value and set the matching flag in alarm and in def. On no match it consumes nothing
		/// and returns false, so the caller can try another interpretation. For example,
		/// "process_alarm_required" with "_required" sets alarm.bProcess.
		/// </summary>
		bool CheckAlarmProperty(GsdScanner scanner, string stKeyword, string stPostFix, AlarmStatus alarm, AlarmStatus def)
		{
			if(!stKeyword.EndsWith(stPostFix))
				return false;
			
			stKeyword = stKeyword.Substring(0, stKeyword.Length  - stPostFix.Length);
			if(stKeyword.Equals("diagnostic_alarm"))
			{
				alarm.bDiagnostic = ReadBooleanProperty(scanner);
				def.bDiagnostic = true;
			}
			else if(stKeyword.Equals("process_alarm"))
			{
				alarm.bProcess = ReadBooleanProperty(scanner);
				def.bProcess = true;
			}
			else if(stKeyword.Equals("pull_plug_alarm"))
			{
				alarm.bPullPlug = ReadBooleanProperty(scanner);
				def.bPullPlug = true;
			}
			else if(stKeyword.Equals("status_alarm"))
			{
				alarm.bStatus = ReadBooleanProperty(scanner);
				def.bStatus = true;
			}
			else if(stKeyword.Equals("update_alarm"))
			{
				alarm.bUpdate = ReadBooleanProperty(scanner);
				def.bUpdate = true;
			}
			else if(stKeyword.Equals("manufacturer_specific_alarm"))
			{
				alarm.bManufacturerSpecific = ReadBooleanProperty(scanner);
				def.bManufacturerSpecific = true;
			}
			else
				return false;
			
			return true;
		}
		
		/// <summary>
		/// Parses a Data_Area_Beg ... Data_Area_End block into one DataArea. Data_Type may repeat,
		/// and each occurrence is appended to alDataTypes. Every other field keeps the last value
		/// given.
		/// </summary>
		void ImportDataArea(GsdScanner scanner, Module module)
		{
			const string stEnd = "data_area_end";
			string stKeyword;
			DataArea dataArea = new DataArea();
			
			scanner.ReadEndOfLine(true);
			stKeyword = GetNextParameter(scanner);

			while(!stKeyword.Equals(stEnd))
			{
				try
				{
					if(stKeyword.Equals("area_name"))
						dataArea.stName = ReadStringProperty(scanner);
					else if(stKeyword.Equals("related_cfg_identifier"))
						dataArea.lRelatedConfigIdentifier = ReadNumberProperty(scanner);
					else if(stKeyword.Equals("io_direction"))
						dataArea.bIoDirection = ReadBooleanProperty(scanner);
					else if(stKeyword.Equals("length"))
						dataArea.lLength = ReadNumberProperty(scanner);
					else if(stKeyword.Equals("consistency"))
						dataArea.lConsistency = ReadNumberProperty(scanner);
					else if(stKeyword.Equals("publisher_allowed"))
						dataArea.bPublisherAllowed = ReadBooleanProperty(scanner);
					else if(stKeyword.Equals("dp_master_allowed"))
						dataArea.bDpMasterAllowed = ReadBooleanProperty(scanner);
					else if(stKeyword.Equals("data_type"))
						dataArea.alDataTypes.Add(ReadNumberProperty(scanner));
					else
					{
						// An unknown keyword ends the area early without adding it; the area's
						// remaining lines are then read by ImportModule's loop.
						AddError(scanner.CreateErrorUnknownKeyword(stKeyword));
						
						if (!scanner.StartOfLine)
							scanner.SkipLine();

						return;
					}
				}
				catch(GsdException ex)
				{
					AddError(ex);
					
					if (!scanner.StartOfLine)
						scanner.SkipLine();
				}
				
				stKeyword = GetNextParameter(scanner);
			}
			
			// The area is attached only after its end keyword has been reached.
			module.AddDataArea(dataArea);
			scanner.ReadEndOfLine(true);
		}

		/// <summary>
		/// Module-level form of ImportSubsysDirIndex, attaching the entry to the module instead of
		/// the device.
		/// </summary>
		void ImportSubsysModuleDirIndex(GsdScanner scanner, Module module)
		{
			SubsysDirIndex subsysModuleDirIndex = new SubsysDirIndex();
			
			scanner.ReadSymbol(true, "(");
			subsysModuleDirIndex.lTypeofIndex = scanner.ReadNumber(true);
			scanner.ReadSymbol(true, ")");
			subsysModuleDirIndex.lTypeofSubsys = ReadNumberProperty(scanner);
			
			module.AddSubsysDirIndex(subsysModuleDirIndex);
		}

		/// <summary>
		/// Parses ExtUserPrmData = ref "name", followed by the type and value line and then
		/// optional Prm_Text_Ref, Changeable and Visible lines until EndExtUserPrmData. The block
		/// is stored under its reference number only when that number is new.
		/// </summary>
		void ImportExtUserPrmData(GsdScanner scanner)
		{
			ExtUserPrmData prmData = null;
			string stKeyword = "";
			try
			{
				scanner.ReadSymbol(true, "=");
				long lRef = scanner.ReadNumber(true);
				string stName = scanner.ReadVisibleString(true);
				// The reference must fit in a ushort; for example, 70000 is rejected and the outer
				// catch skips the whole block.
				if (lRef < 0 || lRef > 0xFFFF)
					throw scanner.CreateErrorNumericRange(lRef, 0, 0xFFFF);
				scanner.ReadEndOfLine(true);
				
				prmData = new ExtUserPrmData((ushort)lRef, stName);
				ReadExtUserPrmDataValues(scanner, prmData);
				// Each optional line is handled on its own, so a bad Changeable line is logged
				// while the rest of the block still applies.
				while (true)
				{
					try
					{
						stKeyword = GetNextParameter(scanner);
						if(stKeyword.Equals("prm_text_ref"))
						{
							scanner.ReadSymbol(true, "=");
							prmData.TextRef = scanner.ReadNumber(true);
							scanner.ReadEndOfLine(true);
						}
						else if (stKeyword.Equals("changeable"))
						{
							scanner.ReadSymbol(true, "=");
							prmData.Changeable = scanner.ReadBoolean(true);
							scanner.ReadEndOfLine(true);
						}
						else if (stKeyword.Equals("visible"))
						{
							scanner.ReadSymbol(true, "=");
							prmData.Visible = scanner.ReadBoolean(true);
							scanner.ReadEndOfLine(true);
						}
						else if (stKeyword.Equals("endextuserprmdata"))
						{
							scanner.ReadEndOfLine(true);
							break;
						}
						else
							throw scanner.CreateErrorUnknownKeyword(stKeyword);
					}
					catch(GsdEndOfFileException)
					{
						// End of file is passed to the outer handler; otherwise this loop would
						// keep catching it and never finish.
						throw;
					}
					catch(GsdException ex)
					{
						AddError(ex);

						if (!scanner.StartOfLine)
							scanner.SkipLine();
					}
				}
				
				// The duplicate check runs after the whole block has been read, so the block's
				// lines are consumed even when it is rejected.
				if (_extUserPrmData.ContainsKey(prmData.ReferenceNumber))
					throw new GsdException(GsdErrorID.DUPLICATE_DATAREF_N, scanner.CurrentLine);
				_extUserPrmData[prmData.ReferenceNumber] = prmData;
			}
			catch(GsdEndOfBlockException ex)
			{
				AddError(ex);
				if (!scanner.StartOfLine)
					scanner.SkipLine();
			}
			catch(GsdEndOfFileException)
			{
				AddError(CreateErrorEOF(scanner, "PrmText"));
			}
			catch(GsdException ex)
			{
				AddError(ex);
				
				if (!scanner.StartOfLine)
					scanner.SkipLine();
				
				// Recovery: keywords are read and their lines skipped until EndExtUserPrmData.
				// stKeyword is still "" when the header failed, so the loop runs at least once.
				while(!stKeyword.Equals("endextuserprmdata"))
				{
					stKeyword = GetNextParameter(scanner);
					scanner.SkipLine();
				}
			}
		}
		
		/// <summary>
		/// Parses Jokerblock_Type = number followed by Jokerblock_Slot and Jokerblock_Location
		/// lines until End_Jokerblock_Type. The items are collected in a local list.
		/// </summary>
		void ImportJokerBlock(GsdScanner scanner)
		{
			const string stEnd = "end_jokerblock_type";
			
			string stKeyword;
			try
			{
				ArrayList al = new ArrayList();
				scanner.ReadSymbol(true, "=");
				scanner.ReadNumber(true);
				scanner.ReadEndOfLine(true);
				
				while(true)
				{
					try
					{
						stKeyword = GetNextParameter(scanner);
						if(stKeyword.Equals("jokerblock_slot"))
							al.Add(new JokerBlockItem(false, ReadNumberProperty(scanner)));
						else if(stKeyword.Equals("jokerblock_location"))
							al.Add(new JokerBlockItem(true, ReadNumberProperty(scanner)));
						else if (stKeyword.Equals(stEnd))
							break;
						else
							throw scanner.CreateErrorUnknownKeyword(stKeyword);
					}
					catch(GsdEndOfFileException)
					{
						throw;
					}
					catch(GsdException ex)
					{
						AddError(ex);
						
						if (!scanner.StartOfLine)
							scanner.SkipLine();
					}
				}
				
				// Drops the rest of the End_Jokerblock_Type line.
				scanner.SkipLine();
			}
			catch(GsdEndOfFileException)
			{
				AddError(CreateErrorEOF(scanner, "Jokerblock_Type"));
			}
			catch(GsdException ex)
			{
				AddError(ex);
				
				if (!scanner.StartOfLine)
					scanner.SkipLine();
				
				// Recovery skips lines until End_Jokerblock_Type, so the block's body is not read
				// as top-level keywords.
				do
				{
					stKeyword = GetNextParameter(scanner);
					scanner.SkipLine();
				}
				while(!stKeyword.Equals(stEnd));
			}
		}

		/// <summary>
		/// Parses PrmText = ref followed by Text(value) = "string" lines until EndPrmText. For
		/// example, PrmText = 1, Text(0) = "Off", Text(1) = "On" stores a PrmText under 1 with two
		/// entries. When the header fails, prmText stays null and the body is still read through
		/// EndPrmText but not stored.
		/// </summary>
		void ImportPrmText(GsdScanner scanner)
		{
			long lRef;
			
			PrmText prmText = null;
			try
			{
				try
				{
					scanner.ReadSymbol(true, "=");
					lRef = scanner.ReadNumber(true);
					// An out-of-range reference is only logged. prmText then stays null, and the
					// header line's remainder is left for GetNextParameter to skip.
					if (lRef < 0 || lRef > 0xFFFF)
						AddError(scanner.CreateErrorNumericRange(lRef, 0, 0xFFFF));
					else
					{
						scanner.ReadEndOfLine(true);
						prmText = new PrmText((ushort)lRef);
					}
				}
				catch(GsdException ex)
				{
					AddError(ex);
					scanner.SkipLine();
				}
				
				string stKeyword;
				while(true)
				{
					try
					{
						stKeyword = GetNextParameter(scanner);
						if (stKeyword == null)
							throw new GsdEndOfFileException();
						
						if(stKeyword.Equals("endprmtext"))
						{
							scanner.SkipLine();
							break;
						}

						// With no valid header, body lines are consumed without being stored.
						if (prmText == null)
							continue;
						
						else if(stKeyword.Equals("text"))
						{
							scanner.ReadSymbol(true, "(");
							lRef = scanner.ReadNumber(true);
							scanner.ReadSymbol(true, ")");
							scanner.ReadSymbol(true, "=");
							string stText = scanner.ReadVisibleString(true);
							scanner.ReadEndOfLine(true);
							prmText.AddText(lRef, stText);
						}
						else
						{
							AddError(scanner.CreateErrorUnknownKeyword(stKeyword));
							scanner.SkipLine();
						}
					}
					catch(GsdEndOfFileException)
					{
						throw;
					}
					catch(GsdException ex)
					{
						AddError(ex);
						scanner.SkipLine();
					}
				}
				
				// Only a block with a valid header that reached EndPrmText is stored; a later
				// block with the same reference replaces the earlier one.
				if (prmText != null)
					_htPrmTexts[prmText.ReferenceNumber] = prmText;
			}
			catch(GsdEndOfFileException)
			{
				AddError(CreateErrorEOF(scanner, "PrmText"));
			}
		}

		/// <summary>
		/// Parses "(index) = "text"" into the DiagBit for that index, creating the DiagBit on first
		/// use. bHelp selects help text over display text, and bSet selects the text for a set bit
		/// over the text for a bit that is not set. The index is masked to 16 bits, so 65537
		/// becomes 1.
		/// </summary>
		void ImportDiagBit(GsdScanner scanner, Dictionary<ushort, DiagBit> htDiagBit, bool bHelp, bool bSet)
		{
			scanner.ReadSymbol(true, "(");
			ushort usIndex = (ushort)(scanner.ReadNumber(true) & 0xFFFF);
			scanner.ReadSymbol(true, ")");
			scanner.ReadSymbol(true, "=");
			string stText = scanner.ReadVisibleString(true);
			scanner.ReadEndOfLine(true);
			
			DiagBit diagBit;
			// Reusing an existing entry lets the separate bit, not-bit and help lines for one
			// index fill one object.
			if (!htDiagBit.TryGetValue(usIndex, out diagBit))
			{
				diagBit = new DiagBit(usIndex);
				htDiagBit[usIndex] = diagBit;
			}
			
			if(bHelp)
			{
				if(bSet)
					diagBit.stHelpOn = stText;
				else
					diagBit.stHelpOff = stText;
			}
			else
			{
				if(bSet)
					diagBit.stTextOn = stText;
				else
					diagBit.stTextOff = stText;
			}
		}
		
		/// <summary>
		/// Parses Unit_Diag_Area = min-max followed by Value(n) and Value_Help(n) lines until
		/// Unit_Diag_Area_End. Any other keyword is logged and skipped. Both bounds are masked to
		/// 16 bits.
		/// </summary>
		void ImportUnitDiagArea(GsdScanner scanner, List<DiagArea> alAreas)
		{
			scanner.ReadSymbol(true, "=");
			ushort usMin = (ushort)(scanner.ReadNumber(true) & 0xFFFF);
			scanner.ReadSymbol(true, "-");
			ushort usMax = (ushort)(scanner.ReadNumber(true) & 0xFFFF);
			scanner.ReadEndOfLine(true);
			
			DiagArea diagArea = new DiagArea(usMin, usMax);
			
			while(true)
			{
				try
				{
					string stKeyword = GetNextParameter(scanner);
					if (stKeyword.Equals("value") || stKeyword.Equals("value_help"))
					{
						scanner.ReadSymbol(true, "(");
						ushort usIndex = (ushort)(scanner.ReadNumber(true) & 0xFFFF);
						scanner.ReadSymbol(true, ")");
						scanner.ReadSymbol(true, "=");
						
						if(stKeyword.Equals("value"))
							diagArea.SetText(usIndex, scanner.ReadVisibleString(true));
						else
							diagArea.SetHelp(usIndex, scanner.ReadVisibleString(true));

						scanner.ReadEndOfLine(true);
					}
					else if (stKeyword.Equals("unit_diag_area_end"))
					{
						scanner.ReadEndOfLine(true);
						break;
					}
					else
						throw CreateErrorInvalidLine(scanner);
				}
				catch(GsdEndOfFileException)
				{
					// End of file leaves the loop for the caller; the area is not added.
					throw;
				}
				catch(GsdException ex)
				{
					AddError(ex);
					
					if (!scanner.StartOfLine)
						scanner.SkipLine();
				}
			}
				
			// The area is added only after its end keyword.
			alAreas.Add(diagArea);
		}
		
		/// <summary>
		/// Parses "(index) = "text"" into the value text table or the help text table; a repeated
		/// index overwrites the earlier text.
		/// </summary>
		void ImportChannelDiag(GsdScanner scanner, ChannelDiag diag, bool bHelp)
		{
			scanner.ReadSymbol(true, "(");
			uint uiIndex = (uint)scanner.ReadNumber(true);
			scanner.ReadSymbol(true, ")");
			scanner.ReadSymbol(true, "=");
			string stValue = scanner.ReadVisibleString(true);
			
			if (bHelp)
				diag._htValueHelp[uiIndex] = stValue;
			else
				diag._htValueText[uiIndex] = stValue;
			
			scanner.ReadEndOfLine(true);
		}

		/// <summary>
		/// Parses UnitDiagType = type followed by nested X_Unit_Diag_Area and X_Unit_Diag_* bit
		/// lines until EndUnitDiagType. The type is masked to one byte, so 257 becomes 1. Errors
		/// inside the block are logged and the loop continues; only the end keyword returns the
		/// result.
		/// </summary>
		UnitDiagType ImportUnitDiagType(GsdScanner scanner)
		{
			UnitDiagType unitDiagType = new UnitDiagType();
			scanner.ReadSymbol(true, "=");
			unitDiagType.type = (byte)(scanner.ReadNumber(true) & 0xFF);
		  	scanner.ReadEndOfLine(true);
			
			while (true)
			{
				try
				{
					string stKeyword = GetNextParameter(scanner);
					if(stKeyword.Equals("x_unit_diag_area")) {
						ImportXUnitDiagArea(scanner, unitDiagType.diagAreas);
						continue;
					}

					if(stKeyword.Equals("x_unit_diag_bit")) {
					    ImportDiagBit(scanner, unitDiagType.diagBits, false, true);
						continue;
					}

					if(stKeyword.Equals("x_unit_diag_not_bit")) {
					    ImportDiagBit(scanner, unitDiagType.diagBits, false, false);
						continue;
					}

					if(stKeyword.Equals("x_unit_diag_bit_help")) {
					    ImportDiagBit(scanner, unitDiagType.diagBits, true, true);
						continue;
					}

					if(stKeyword.Equals("x_unit_diag_not_bit_help")) {
					    ImportDiagBit(scanner, unitDiagType.diagBits, true, false);
						continue;
					}

					if(stKeyword.Equals("endunitdiagtype")) {
						scanner.ReadEndOfLine(true);
						return unitDiagType;
					}
				}
				catch(GsdEndOfFileException)
				{
					throw;
				}
				catch(GsdException ex)
				{
					AddError(ex);
					
					if (!scanner.StartOfLine)
						scanner.SkipLine();
				}
			}
		}

		/// <summary>
		/// Same as ImportUnitDiagArea, but with the X_ prefixed keywords used inside UnitDiagType
		/// blocks.
		/// </summary>
		void ImportXUnitDiagArea(GsdScanner scanner, List<DiagArea> alAreas)
		{
			scanner.ReadSymbol(true, "=");
			ushort usMin = (ushort)(scanner.ReadNumber(true) & 0xFFFF);
			scanner.ReadSymbol(true, "-");
			ushort usMax = (ushort)(scanner.ReadNumber(true) & 0xFFFF);
			scanner.ReadEndOfLine(true);
			
			DiagArea diagArea = new DiagArea(usMin, usMax);
			
			while(true)
			{
				try
				{
					string stKeyword = GetNextParameter(scanner);
					if (stKeyword.Equals("x_value") || stKeyword.Equals("x_value_help"))
					{
						scanner.ReadSymbol(true, "(");
						ushort usIndex = (ushort)(scanner.ReadNumber(true) & 0xFFFF);
						scanner.ReadSymbol(true, ")");
						scanner.ReadSymbol(true, "=");
						
						if(stKeyword.Equals("x_value"))
							diagArea.SetText(usIndex, scanner.ReadVisibleString(true));
						else
							diagArea.SetHelp(usIndex, scanner.ReadVisibleString(true));

						scanner.ReadEndOfLine(true);
					}
					else if (stKeyword.Equals("x_unit_diag_area_end"))
					{
						scanner.ReadEndOfLine(true);
						break;
					}
					else
						throw CreateErrorInvalidLine(scanner);
				}
				catch(GsdEndOfFileException)
				{
					throw;
				}
				catch(GsdException ex)
				{
					AddError(ex);
					
					if (!scanner.StartOfLine)
						scanner.SkipLine();
				}
			}
				
			alAreas.Add(diagArea);
		}
		
		/// <summary>
		/// Parses "(offset) = octet string". Entries are appended in file order, so the list may
		/// hold several entries for the same offset.
		/// </summary>
		void ImportExtUserPrmDataConst(GsdScanner scanner, List<ExtUserPrmDataConst> al)
		{
			scanner.ReadSymbol(true, "(");
			long lIndex = scanner.ReadNumber(true);
			scanner.ReadSymbol(true, ")");
			
			byte[] data = ReadOctetStringProperty(scanner);

			ExtUserPrmDataConst extuserprmdataconst = new ExtUserPrmDataConst(lIndex);
			
			extuserprmdataconst.data = data;

			al.Add(extuserprmdataconst);
		}
		
		/// <summary>
		/// Parses "(offset) = number", where the number names an ExtUserPrmData reference. The
		/// reference is stored as given and is not checked against _extUserPrmData here.
		/// </summary>
		void ImportExtUserPrmDataRef(GsdScanner scanner, List<ExtUserPrmDataRef> al)
		{
			scanner.ReadSymbol(true, "(");
			long lIndex = scanner.ReadNumber(true);
			scanner.ReadSymbol(true, ")");
			
			long lRefNumber = ReadNumberProperty(scanner);

			ExtUserPrmDataRef extuserprmdataref = new ExtUserPrmDataRef(lIndex);
			
			extuserprmdataref.lRefNumber = lRefNumber;
			
			al.Add(extuserprmdataref);
		}

		/// <summary>
		/// Reads the line after an ExtUserPrmData header: "&lt;type&gt; default", optionally
		/// followed by "min-max" or a comma list. "Unsigned8 1 0-3" gives Default 1 and Range(0,3).
		/// "Unsigned8 2 1,2,4" gives Values {1,2,4}. "Unsigned8 5" gives Values {5}.
		/// </summary>
		void ReadExtUserPrmDataValues(GsdScanner scanner, ExtUserPrmData prmData)
		{
			long lValue;

			String sType = GetNextParameter(scanner);
			
			// An end keyword right after the header means the block has no value line; the caller
			// reports it as an end-of-block error.
			if(sType.Equals("endextuserprmdata"))
				throw new GsdEndOfBlockException("ExtUserPrmData", scanner.CurrentLine);

			// The raw line text is captured before any tokens are read, so it keeps the whole type
			// and range text.
			prmData.ValueRange = GetEffectiveLine(scanner);
			
			// For Bit and BitArea, ConvertDataTypeName also reads the parenthesised bit positions,
			// which leaves the scanner at the default value.
			prmData.DataType = ConvertDataTypeName(sType, scanner);
			if (prmData.DataType == null)
				throw scanner.CreateErrorUnknownKeyword(sType);

			prmData.Default = scanner.ReadNumber(true);

			scanner.SkipWhitespace();
			// With only a default, the single allowed value is the default itself.
			if (scanner.EndOfLine)
			{
				prmData.Values = new long[] { prmData.Default };
				return;
			}

			lValue = scanner.ReadNumber(true);
			
			scanner.SkipWhitespace();
			if (scanner.EndOfFile)
			{
				prmData.Values = new long[] { lValue };
				scanner.ReadEndOfLine(true);
				return;
			}
			
			GsdToken token = scanner.NextToken(true, true);

			// A '-' makes the second number the lower bound of a range. Otherwise the numbers form
			// a list that continues while ',' tokens follow.
			if (token.String.Equals("-"))
			{
				long lMax = scanner.ReadNumber(true);
				scanner.ReadEndOfLine(true);
				
				prmData.Range = new Range(lValue, lMax);

				return;
			}
			else
			{
				List<long> list = new List<long>();
				list.Add(lValue);
				for(; token.String.Equals(","); token = scanner.NextToken(true, true))
					list.Add(scanner.ReadNumber(true));

				// The list must end the line; any other token invalidates it.
				if (token.TokenType != GsdTokenType.EndOfLine)
					throw new GsdException(GsdErrorID.INVALID_LINE_N, scanner.CurrentLine);

				prmData.Values = list.ToArray();

				return;
			}
		}

		/// <summary>
		/// Expects "= "text"" and then end of line. Any mismatch raises the scanner's exception,
		/// which the calling block or ImportDefinition catches. The number and octet-string readers
		/// below work the same way.
		/// </summary>
		string ReadStringProperty(GsdScanner scanner)
		{
			scanner.ReadSymbol(true, "=");
			string stValue = scanner.ReadVisibleString(true);
			scanner.ReadEndOfLine(true);
			
			return stValue;
		}
		
		long ReadNumberProperty(GsdScanner scanner)
		{
			scanner.ReadSymbol(true, "=");
			long lValue = scanner.ReadNumber(true);
			scanner.ReadEndOfLine(true);

			return lValue;
		}
		
		byte[] ReadOctetStringProperty(GsdScanner scanner)
		{
			scanner.ReadSymbol(true, "=");
			byte[] value = scanner.ReadOctetString();
			scanner.ReadEndOfLine(true);

			return value;
		}

		/// <summary>
		/// Only 0 and 1 are accepted; for example, "= 2" raises NUMBER_OUTOFRANGE_N.
		/// </summary>
		bool ReadBooleanProperty(GsdScanner scanner)
		{
			long lValue = ReadNumberProperty(scanner);
			switch(lValue)
			{
				case 0:
					return false;
				case 1:
					return true;
				default:
					throw new GsdException(GsdErrorID.NUMBER_OUTOFRANGE_N, scanner.CurrentLine);
			}
		}
		
		/// <summary>
		/// Rebuilds Slave_Family as text: the main number followed by at most three "@" groups. "=
		/// 3@A@B" gives "3@A@B", and "= 3" followed only by whitespace gives "3". A fourth '@' is
		/// rejected, and so is any non-'@' token directly after the number.
		/// </summary>
		string ReadSlaveFamilyProperty(GsdScanner scanner)
		{
			StringBuilder sb = new StringBuilder();
			scanner.ReadSymbol(true, "=");
			sb.Append(scanner.ReadNumber(true));
			int iGroup = 0;
			GsdToken token = scanner.NextToken(false);
			// Whitespace right after the number is only accepted at the end of the line, so "3 @A"
			// is rejected.
			if (token.TokenType == GsdTokenType.Whitespace)
			{
				token = scanner.NextToken(false);
				if (token.TokenType != GsdTokenType.EndOfLine)
					throw CreateErrorInvalidLine(scanner);
				
				return sb.ToString();
			}
			
			// Tokens are copied unchanged, so the group text keeps its original spelling.
			for(; token.TokenType != GsdTokenType.EndOfLine; token = scanner.NextToken(false))
			{
				if (token.String.Equals("@"))
				{
					++iGroup;
					if (iGroup > 3)
						throw CreateErrorInvalidLine(scanner);
				}
				else if (iGroup == 0)
					throw CreateErrorInvalidLine(scanner);

				sb.Append(token.String);
			}

			return sb.ToString();
		}

		/// <summary>
		/// Matches keywords of the form prefix plus rate text. "tsdi_1.5m" with prefix "tsdi_"
		/// gives m01_5. An unknown rate such as "trdy_2m" returns false and leaves baudrate
		/// Invalid.
		/// </summary>
		bool CheckBaudrateProperty(string stKeyword, string stPrefix, out BaudrateType baudrate)
		{
			baudrate = BaudrateType.Invalid;
			
			if(!stKeyword.StartsWith(stPrefix))
				return false;
			
			string stRef = stKeyword.Substring(stPrefix.Length);
			if(stRef.Equals("9.6"))
				baudrate = BaudrateType.k009_6;
			else if(stRef.Equals("19.2"))
				baudrate = BaudrateType.k019_2;
			else if(stRef.Equals("31.25"))
				baudrate = BaudrateType.k031_25;
			else if(stRef.Equals("45.45"))
				baudrate = BaudrateType.k045_45;
			else if(stRef.Equals("93.75"))
				baudrate = BaudrateType.k093_75;
			else if(stRef.Equals("187.5"))
				baudrate = BaudrateType.k187_5;
			else if(stRef.Equals("500"))
				baudrate = BaudrateType.k500_0;
			else if(stRef.Equals("1.5m"))
				baudrate = BaudrateType.m01_5;
			else if(stRef.Equals("3m"))
				baudrate = BaudrateType.m03_0;
			else if(stRef.Equals("6m"))
				baudrate = BaudrateType.m06_0;
			else if(stRef.Equals("12m"))
				baudrate = BaudrateType.m12_0;
			else
				return false;
			
			return true;
		}
		
		/// <summary>
		/// The last character of the extension selects the language: ".gse" gives "en", ".gsg"
		/// gives "de", and ".gsd" gives the neutral "". No extension, or an unlisted letter, logs
		/// an error and also returns "".
		/// </summary>
		string GetCulture(string stFileName)
		{
			string stExtension = Path.GetExtension(stFileName);
			
			if (stExtension.Length == 0)
			{
				AddError(CreateErrorUnknownLanguage(stExtension));
				return "";
			}
			
			// Only the final character counts, so ".gse" and ".xye" give the same result.
			char c = stExtension[stExtension.Length - 1];
			switch(Char.ToLowerInvariant(c))
			{
				case 'd':
					// default, language neutral
					return "";
				
				case 'e':
					return "en";
				
				case 'f':
					return "fr";
				
				case 'g':
					return "de";
				
				case 'i':
					return "it";
				
				case 'p':
					return "pt";
				
				case 's':
					return "es";
				
				default:
					AddError(CreateErrorUnknownLanguage(stExtension));
					return "";
			}
		}

		/// <summary>
		/// Maps GSD type names to type names with a byte size and a signedness flag. Bit(n) and
		/// BitArea(a-b) read their parenthesised bounds from the scanner; for example, Bit(3) gives
		/// DataType(3,3). An unknown name returns null, and the caller then raises an
		/// unknown-keyword error.
		/// </summary>
		internal DataType ConvertDataTypeName(string stGsdType, GsdScanner scanner)
		{
			stGsdType = stGsdType.ToLowerInvariant();
			
			switch(stGsdType)
			{
				case "unsigned8":
					return new DataType("USINT", 1, false);

				case "unsigned16":
					return new DataType("UINT", 2, false);

				case "unsigned32":
					return new DataType("UDINT", 4, false);

				case "signed8":
					return new DataType("SINT", 1, true);

				case "signed16":
					return new DataType("INT", 2, true);

				case "signed32":
					return new DataType("DINT", 4, true);

				case "bit":
					scanner.ReadSymbol(true, "(");
					int iBit = (int)scanner.ReadNumber(true);
					scanner.ReadSymbol(true, ")");
					return new DataType(iBit, iBit);
				
				case "bitarea":
					scanner.ReadSymbol(true, "(");
					int iMin = (int)scanner.ReadNumber(true);
					scanner.ReadSymbol(true, "-");
					int iMax = (int)scanner.ReadNumber(true);
					scanner.ReadSymbol(true, ")");
					return new DataType(iMin, iMax);
				
				default:
					return null;
			}
		}
		
		/// <summary>
		/// Converter messages take priority over the error log. When neither is set, the error is
		/// dropped.
		/// </summary>
		protected void AddError(GsdException ex)
		{
			if (DevdescConverterMessages != null)
			{
				string message = string.Empty;
				
				if (ex.LineNr > -1)
					message = String.Format("Line {0}: {1}", ex.LineNr, ex.Message);
				else
					message = String.Format("{0}", ex.Message);

				ConverterMessage msg = new ConverterMessage(DeviceDescriptionMessageSeverity.Error, message, string.Empty);
				DevdescConverterMessages.Messages.Add(msg);
			}
			else if (_errorLog != null)
				_errorLog.AddError(this, ex);
		}

		/// <summary>
		/// With a block name, the message states which block was left open; without one, the
		/// exception's own message is used.
		/// </summary>
		GsdEndOfFileException CreateErrorEOF(GsdScanner scanner, string currentBlock)
		{
			if (String.IsNullOrEmpty(currentBlock))
				return new GsdEndOfFileException();
			else
				return new GsdEndOfFileException("Unexpected EOF, block \"" + currentBlock + "\" not closed");
		}
		
		/// <summary>
		/// Tags the error with the scanner's current line so AddError can prefix that line number.
		/// </summary>
		GsdException CreateErrorInvalidLine(GsdScanner scanner)
		{
			return scanner.CreateErrorInvalidLine(scanner.CurrentLine);
		}

		internal GsdException CreateErrorMissingKeyword(string keyword)
		{
			return new GsdException("Missing Keyword " + keyword);
		}
		
		internal GsdException CreateErrorInvalidValue(string keyword, string value)
		{
			return new GsdException("Invalid value " + keyword + " = " + value);
		}

		GsdException CreateErrorUnknownLanguage(string stExtension)
		{
			return new GsdException("Unknown language : " + stExtension);
		}
		
	}
}
