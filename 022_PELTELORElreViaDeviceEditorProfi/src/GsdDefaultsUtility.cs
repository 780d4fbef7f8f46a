/*
 * Collects PROFIBUS master bus timing defaults and answers them for one selected baud rate. One
 * constructor fills five per-baud-rate timing tables from a GsdFile. The other fills those tables,
 * plus data control time, target rotation time, poll timeout, master parameter and auto-clear
 * values, from a parameter set's default parameters. Assigning Baudrate sets fixed slot time, Ttr
 * and retry limit values, and it is also the key that the table-backed getters look up. Static
 * helpers convert between BaudrateType, BaudrateData byte codes and indices 0 to 10.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorProfibus
{
	/// <summary>
	/// This class holds the bauderate dependent default values.
	/// </summary>
	internal class GsdDefaultsUtility
	{
		/// <summary>
		/// Holds the enum's default value until Baudrate is assigned; the table-backed getters look
		/// up with whatever it holds.
		/// </summary>
		BaudrateType _baudrate;
		/// <summary>
		/// These three stay -1 until SetBaudrate succeeds, so SlotTime, MaxRetryLimit and the Ttr
		/// fallback return -1 before that.
		/// </summary>
		int _slottime = -1;
		int _ttr = -1;
		int _maxretrylimit = -1;

		/// <summary>
		/// Keyed by baud rate; a rate with no entry makes the matching getter return -1.
		/// </summary>
		readonly Dictionary<BaudrateType, int> _maxTsdr = new Dictionary<BaudrateType, int>();
		readonly Dictionary<BaudrateType, int> _Tqui = new Dictionary<BaudrateType, int>();
		readonly Dictionary<BaudrateType, int> _Trdy = new Dictionary<BaudrateType, int>();
		readonly Dictionary<BaudrateType, int> _Tsdi = new Dictionary<BaudrateType, int>();
		readonly Dictionary<BaudrateType, int> _Tset = new Dictionary<BaudrateType, int>();

		/// <summary>
		/// Stays -1 unless a constructor finds a value: the GsdFile one always assigns it, the
		/// parameter-set one only when a non-empty default exists.
		/// </summary>
		readonly int _polltimeout = -1;
		readonly bool _bAutoClearSupported = true;

		/// <summary>
		/// Only the parameter-set constructor fills this and the target rotation table; after the
		/// GsdFile constructor both are empty, so DataControlTime gives 1200 and Ttr gives the
		/// built-in _ttr.
		/// </summary>
		readonly Dictionary<BaudrateType, int> _defaultDataControlTimes = new Dictionary<BaudrateType, int>();

		readonly Dictionary<BaudrateType, int> _defaultTargetRotationTimes = new Dictionary<BaudrateType, int>();

		/// <summary>
		/// The GsdFile constructor never changes these three values; the parameter-set constructor
		/// replaces each only when MasterPrmSet has that sub-element.
		/// </summary>
		readonly int _minTsdr = 11;	//fallback default
		readonly int _minSlaveInterval = 10;	//fallback default
		readonly int _gapUpdateFactor = 10;	//fallback default

		/// <summary>
		/// Fetches five timing values for every rate in GsdFile.Baudrates, then the minimum poll
		/// timeout.
		/// </summary>
		public GsdDefaultsUtility(GsdFile gsdfile)
		{
			// read bauderate independent values
			foreach (BaudrateType baudrate in GsdFile.Baudrates)
			{
				_maxTsdr[baudrate] = gsdfile.GetMaxTsdr(baudrate);
				_Tqui[baudrate] = gsdfile.GetTqui(baudrate);
				_Trdy[baudrate] = gsdfile.GetTrdy(baudrate);
				_Tsdi[baudrate] = gsdfile.GetTsdi(baudrate);
				_Tset[baudrate] = gsdfile.GetTset(baudrate);
			}
			_polltimeout = gsdfile.MinPollTimeout;
		}

		/// <summary>
		/// Builds one entry per sub-element, with the key parsed from the identifier, so a null
		/// parameter or one without sub-elements yields an empty dictionary. Identifiers that fail
		/// to parse all map to Invalid, and the last one wins.
		/// </summary>
		internal static Dictionary<BaudrateType, int> GetBaudrateDefaults(IParameter parameter)
		{
			Dictionary<BaudrateType, int> dict = new Dictionary<BaudrateType, int>();
			if (parameter != null && parameter.HasSubElements)
			{
				foreach (IDataElement baudrateElem in parameter.SubElements)
				{
					BaudrateType baudrate = ExtractBaudrate(baudrateElem.Identifier);
					int value = -1;
					// An empty value stores -1 rather than skipping the rate, so Ttr and
					// DataControlTime then return -1 instead of their built-in fallbacks.
					if (baudrateElem.Value.Length > 0)
					{
						value = (int)ParameterUtil.GetNumeric(baudrateElem.Value);
					}
					dict[baudrate] = value;
				}
			}
			return dict;
		}

		/// <summary>
		/// will read all default from device defaults
		/// </summary>
		/// <param name="parameterSet"></param>
		public GsdDefaultsUtility(IParameterSet parameterSet)
		{
			// Each table is replaced with a fresh dictionary, so a missing parameter leaves that
			// table empty.
			IParameter param = GetParameter(parameterSet, MasterParams.DefaultsMaxTsdr.Id);
			_maxTsdr = GetBaudrateDefaults(param);

			param = GetParameter(parameterSet, MasterParams.DefaultsTqui.Id);
			_Tqui = GetBaudrateDefaults(param);

			param = GetParameter(parameterSet, MasterParams.DefaultsTrdy.Id);
			_Trdy = GetBaudrateDefaults(param);

			param = GetParameter(parameterSet, MasterParams.DefaultsTsdi.Id);
			_Tsdi = GetBaudrateDefaults(param);

			param = GetParameter(parameterSet, MasterParams.DefaultsTset.Id);
			_Tset = GetBaudrateDefaults(param);

			IParameter paramAndere = GetParameter(parameterSet, MasterParams.DefaultDataControlTime.Id);
			_defaultDataControlTimes = GetBaudrateDefaults(paramAndere);

			IParameter paramtar = GetParameter(parameterSet, MasterParams.DefaultTargetRotationTime.Id);
			_defaultTargetRotationTimes = GetBaudrateDefaults(paramtar);

			param = GetParameter(parameterSet, MasterParams.DefaultPollTime.Id);
			// Uses DefaultValue here, while the baud rate tables read each sub-element's Value.
			if (param != null && param.DefaultValue.Length > 0)
			{
				_polltimeout = (int)ParameterUtil.GetNumeric(param.DefaultValue);
			}

			param = GetParameter(parameterSet, MasterParams.MasterPrmSet.Id);
			if (param != null && param.HasSubElements)
			{
				// Sub-elements are looked up by component name, and each one that is missing keeps
				// its fallback default.
				IDataElement subparam = param.SubElements[MasterPrmComponents.minSlaveInterval.Name];
				if (subparam != null)
				{
					_minSlaveInterval = (int)ParameterUtil.GetNumeric(subparam.DefaultValue);
				}
				subparam = param.SubElements[MasterPrmComponents.g.Name];
				if (subparam != null)
				{
					_gapUpdateFactor = (int)ParameterUtil.GetNumeric(subparam.DefaultValue);
				}
				subparam = param.SubElements[MasterPrmComponents.minTsdr.Name];
				if (subparam != null)
				{
					_minTsdr = (int)ParameterUtil.GetNumeric(subparam.DefaultValue);
				}
			}

		    // Parameter present with an empty Value keeps true; parameter absent defers to the
		    // customization entry if it exists, otherwise true.
		    param = GetParameter(parameterSet, MasterParams.AutoClearSupported.Id);
			if( param != null ) {
			    if( param.Value.Length > 0 ) {
			        _bAutoClearSupported = ParameterUtil.GetBool( param.Value );
			    }
			} else {
                if (APEnvironment.Engine.OEMCustomization.HasValue("DeviceEditorProfibus", "AutoClearSupported"))
                {
                    _bAutoClearSupported = APEnvironment.Engine.OEMCustomization.GetBoolValue("DeviceEditorProfibus", "AutoClearSupported");
                }
                else
                {
                    _bAutoClearSupported = true;
                }
			}
		}

		IParameter GetParameter(IParameterSet parameterSet, int id)
		{
			IParameter param = null;
			if (parameterSet != null)
			{
				// Casting through uint first makes a negative id a large positive key, for example
				// -1 becomes 4294967295, instead of a negative long.
				param = parameterSet.GetParameter((long)(uint)id);
			}
			return param;
		}

		static BaudrateType ExtractBaudrate(string identifier)
		{
			// An identifier shorter than the prefix makes Substring throw outside the try below.
			string speed = identifier.Substring(MasterParams.PREFIX_BAUDRATE.Length);
			try
			{
				// The cast does not check that the number is a defined member, so any parsable
				// integer becomes a key; non-numeric text falls to Invalid.
				return (BaudrateType)int.Parse(speed, System.Globalization.NumberStyles.Integer);
			}
			catch
			{
				return BaudrateType.Invalid;
			}
		}

		/// <summary>
		/// Maps a rate to fixed timing values, for example m06_0 gives slot time 600, Ttr 5143 and
		/// retry limit 3. Any other value, Invalid included, throws before _baudrate changes,
		/// leaving earlier values intact.
		/// </summary>
		void SetBaudrate(BaudrateType baudrate)
		{
			// set bauderate dependent values
			switch (baudrate)
			{
				case BaudrateType.k009_6:
					_slottime = 100;
					_ttr = 2994;
					_maxretrylimit = 1;
					break;
				case BaudrateType.k019_2:
					_slottime = 100;
					_ttr = 2994;
					_maxretrylimit = 1;
					break;
				case BaudrateType.k031_25:
					_slottime = 100;
					_ttr = 2994;
					_maxretrylimit = 1;
					break;
				case BaudrateType.k045_45:
					_slottime = 100;
					_ttr = 2994;
					_maxretrylimit = 1;
					break;
				case BaudrateType.k093_75:
					_slottime = 100;
					_ttr = 2994;
					_maxretrylimit = 1;
					break;
				case BaudrateType.k187_5:
					_slottime = 100;
					_ttr = 2994;
					_maxretrylimit = 1;
					break;
				case BaudrateType.k500_0:
					_slottime = 200;
					_ttr = 3416;
					_maxretrylimit = 1;
					break;
				case BaudrateType.m01_5:
					_slottime = 400;
					_ttr = 4449;
					_maxretrylimit = 2;
					break;
				case BaudrateType.m03_0:
					_slottime = 400;
					_ttr = 4449;
					_maxretrylimit = 2;
					break;
				case BaudrateType.m06_0:
					_slottime = 600;
					_ttr = 5143;
					_maxretrylimit = 3;
					break;
				case BaudrateType.m12_0:
					_slottime = 1000;
					_ttr = 6647;
					_maxretrylimit = 4;
					break;
				default:
					throw new ArgumentOutOfRangeException("baudrate", baudrate, "Value has to be a valid enumeration of type BaudrateType");
			}
			_baudrate = baudrate;
		}

		public BaudrateType Baudrate
		{
			get
			{ 
				return _baudrate; 
			}
			set
			{
				SetBaudrate(value);
			}
		}

		public int SlotTime
		{
			get
			{
				return _slottime;
			}
		}

		public int PollTimeout
		{
			get
			{
				return _polltimeout;
			}
		}

		public bool AutoClearSupported
		{
			get
			{
				return _bAutoClearSupported;
			}
		}

		/// <summary>
		/// A table entry wins even when it is -1; the built-in value is used only when the rate has
		/// no entry.
		/// </summary>
		public int Ttr
		{
			get
			{
                int defaultTargetRotationTime = 0;
                if (_defaultTargetRotationTimes.TryGetValue(Baudrate, out defaultTargetRotationTime) )
                {
                    return defaultTargetRotationTime;
                }

				return _ttr;
			}
		}

		public int MaxRetryLimit
		{
			get
			{
				return _maxretrylimit;
			}
		}

		/// <summary>
		/// 1200 is returned when the rate has no entry, which is always the case after the GsdFile
		/// constructor.
		/// </summary>
		public int DataControlTime
		{
			get
			{
                int defaultDataControlTime = 0;
                if ( _defaultDataControlTimes.TryGetValue(Baudrate, out defaultDataControlTime) )
                {
                    return defaultDataControlTime;
                }
				return 1200;
			}
		}

		public int MaxTsdr
		{
			get
			{
                if (_maxTsdr.ContainsKey(Baudrate))
                    return _maxTsdr[Baudrate];
                return -1;
			}
		}

		public int MinTsdr
		{
			get
			{
				return _minTsdr;
			}
		}

		public int MinSlaveInterval
		{
			get
			{
				return _minSlaveInterval;
			}
		}

		public int GapUpdateFactor
		{
			get
			{
				return _gapUpdateFactor;
			}
		}

		public int Tqui
		{
			get
			{
                if (_Tqui.ContainsKey(Baudrate))
                    return _Tqui[Baudrate];
                return -1;
			}
		}

		public int Tsdi
		{
			get
			{
                if (_Tsdi.ContainsKey(Baudrate))
                    return _Tsdi[Baudrate];
                return -1;
			}
		}

		public int Trdy
		{
			get
			{
                if (_Trdy.ContainsKey(Baudrate))
                    return _Trdy[Baudrate];
                return -1;
			}
		}

		public int Tset
		{
			get
			{
                if (_Tset.ContainsKey(Baudrate))
                    return _Tset[Baudrate];
                return -1;
			}
		}

		/// <summary>
		/// Gives the BaudrateData byte code for each of the eleven rates SetBaudrate accepts;
		/// others throw.
		/// </summary>
		internal static byte GetBaudrateData(BaudrateType baudrate)
		{
			switch (baudrate)
			{
				case BaudrateType.k009_6:
					return (byte)BaudrateData.BAUD_9_6;
				case BaudrateType.k019_2:
					return (byte)BaudrateData.BAUD_19_2;
				case BaudrateType.k031_25:
					return (byte)BaudrateData.BAUD_31_25;
				case BaudrateType.k045_45:
					return (byte)BaudrateData.BAUD_45_45;
				case BaudrateType.k093_75:
					return (byte)BaudrateData.BAUD_93_75;
				case BaudrateType.k187_5:
					return (byte)BaudrateData.BAUD_187_5;
				case BaudrateType.k500_0:
					return (byte)BaudrateData.BAUD_500;
				case BaudrateType.m01_5:
					return (byte)BaudrateData.BAUD_1500;
				case BaudrateType.m03_0:
					return (byte)BaudrateData.BAUD_3000;
				case BaudrateType.m06_0:
					return (byte)BaudrateData.BAUD_6000;
				case BaudrateType.m12_0:
					return (byte)BaudrateData.BAUD_12000;
				default:
					throw new ArgumentException("Invalid baudrate value");
			}
		}

		/// <summary>
		/// Indices 0 to 10 follow the same slow-to-fast order, and GetBaudrateIndex reverses this
		/// mapping.
		/// </summary>
		internal static byte GetBaudrateData(int iIdx)
		{
			switch (iIdx)
			{
				case 0:
					return (byte)BaudrateData.BAUD_9_6;
				case 1:
					return (byte)BaudrateData.BAUD_19_2;
				case 2:
					return (byte)BaudrateData.BAUD_31_25;
				case 3:
					return (byte)BaudrateData.BAUD_45_45;
				case 4:
					return (byte)BaudrateData.BAUD_93_75;
				case 5:
					return (byte)BaudrateData.BAUD_187_5;
				case 6:
					return (byte)BaudrateData.BAUD_500;
				case 7:
					return (byte)BaudrateData.BAUD_1500;
				case 8:
					return (byte)BaudrateData.BAUD_3000;
				case 9:
					return (byte)BaudrateData.BAUD_6000;
				case 10:
					return (byte)BaudrateData.BAUD_12000;
				default:
					throw new ArgumentException("Invalid baudrate index");
			}
		}

		internal static int GetBaudrateIndex(int baudratedata)
		{
			// The byte cast keeps only the low 8 bits, so 256 plus a valid code maps like the code
			// itself.
			switch ((BaudrateData)(byte)baudratedata)
			{
				case BaudrateData.BAUD_9_6:
					return 0;
				case BaudrateData.BAUD_19_2:
					return 1;
				case BaudrateData.BAUD_31_25:
					return 2;
				case BaudrateData.BAUD_45_45:
					return 3;
				case BaudrateData.BAUD_93_75:
					return 4;
				case BaudrateData.BAUD_187_5:
					return 5;
				case BaudrateData.BAUD_500:
					return 6;
				case BaudrateData.BAUD_1500:
					return 7;
				case BaudrateData.BAUD_3000:
					return 8;
				case BaudrateData.BAUD_6000:
					return 9;
				case BaudrateData.BAUD_12000:
					return 10;
				default:
					throw new ArgumentException("Invalid baudratedata value");
			}
		}

		/// <summary>
		/// Reverses the BaudrateType to byte code mapping in GetBaudrateData; unmatched codes
		/// throw.
		/// </summary>
		internal static BaudrateType ConvertBaudrateData(BaudrateData baudrateData)
		{
			switch (baudrateData)
			{
				case BaudrateData.BAUD_9_6:
					return BaudrateType.k009_6;
				case BaudrateData.BAUD_19_2:
					return BaudrateType.k019_2;
				case BaudrateData.BAUD_31_25:
					return BaudrateType.k031_25;
				case BaudrateData.BAUD_45_45:
					return BaudrateType.k045_45;
				case BaudrateData.BAUD_93_75:
					return BaudrateType.k093_75;
				case BaudrateData.BAUD_187_5:
					return BaudrateType.k187_5;
				case BaudrateData.BAUD_500:
					return BaudrateType.k500_0;
				case BaudrateData.BAUD_1500:
					return BaudrateType.m01_5;
				case BaudrateData.BAUD_3000:
					return BaudrateType.m03_0;
				case BaudrateData.BAUD_6000:
					return BaudrateType.m06_0;
				case BaudrateData.BAUD_12000:
					return BaudrateType.m12_0;
				default:
					throw new ArgumentException("Invalid baudratedata value");
			}
		}
	}
}
