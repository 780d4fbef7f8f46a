/*
 * Wraps a J1939 parameter group for editing. It pairs the group's header fields, its signals and,
 * for transmit groups, its transmission settings with a PropertyContainer that a property grid can
 * show. The container is built lazily on the first read of PropertyList, and every read refreshes
 * the transmission values in it from TxSettings. Grid edits flow back through
 * PropertyList_PropertyValueChanged, while the overridden setters push changes made in code into
 * the container once it exists. CheckConsistency reports signals outside the group's bytes,
 * overlapping signals and, for local transmit groups, enabled groups that share PGN and
 * destination.
 */
using PELTELOR.ElreVia.DeviceEditorJ1939.Controls.PropertyGridHelper;
using PELTELOR.ElreVia.DeviceEditorJ1939.DAOLayer;
using PELTELOR.ElreVia.DeviceEditorJ1939.Errors;
using PELTELOR.ElreVia.DeviceEditorJ1939.Errors.PGErrors;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ElreVia.DeviceEditorJ1939.ECUPages
{
	[Serializable]
	public sealed class ConfigParameterGroup : ParameterGroup
	{
		//-------------
		private void StartPropertyList()
		{
			// The container is marked NonSerialized and is cleared by DeepCopy, so it can be null
			// here and is rebuilt from the current field values.
			if (null == _propertyList)
			{
				InitializeProperties();
			}
			// Raised while current TxSettings values are written in, so the change handler ignores
			// any events this causes instead of writing the values back.
			_bChangedEventsDisabled = true;
			if (null != TxSettings && null != _propertyList)
			{
				this._propertyList[TransmissionmodeId].Value = TxSettings.TransmissionModeString;
				this._propertyList[CycletimefactorId].Value = TxSettings.CycleTimeFactor;
				this._propertyList[DestinationId].Value = TxSettings.Destination;
				// The cycle time factor can only be edited in Cyclic mode; it is re-evaluated on
				// every read.
				this._propertyList[CycletimefactorId].IsReadOnly = TxSettings.Mode != TransmissionMode.Cyclic;
			}
			_bChangedEventsDisabled = false;
		}

		//-------------
		[System.NonSerialized]
		private PropertyContainer _propertyList;
		/// <summary>
		/// True only during the refresh in StartPropertyList.
		/// </summary>
		private bool _bChangedEventsDisabled;
		/// <summary>
		/// Key-Values for the include custom PropertyList
		/// </summary>
		public const uint PgnId = 0u;
		public const uint NameId = 1u;
		public const uint BytesizeId = 2u;
		public const uint PriorityId = 3u;
		public const uint DescriptionId = 4u;
		public const uint TransmissionmodeId = 5u;
		public const uint CycletimefactorId = 6u;
		public const uint DestinationId = 7u;
		public const uint SourceaddressId = 8u;

		//-----------
		public PropertyContainer PropertyList
		{
			get
			{
				// Every read refreshes transmission mode, cycle factor and destination, so changes
				// made directly on TxSettings show up in the grid.
				StartPropertyList();
				return _propertyList;
			}
		}

		//-------------
		public List<IJ1939Error> CheckConsistency(int nProjectHandle, Guid objectGuid, bool showOnCompile, List<ConfigParameterGroup> pgList, bool localDevice)
		{
			// Signal placement errors come first, then overlap errors, then at most one
			// duplicate-group error.
			List<IJ1939Error> errors = new List<IJ1939Error>();
			// Check if the index of all signals is valid
			foreach (ConfigSignal signal in SignalList)
			{
				// Link.BitPos is the start bit that CheckValidPosition tests against the group's
				// current usLength.
				if (!CheckValidPosition(signal.Link.BitPos, signal.usBitSize, signal.bBigEndian))
				{
					errors.Add(new SignalOutOfPgMemoryError(nProjectHandle, objectGuid, showOnCompile, pgList, this, signal));
				}
			}

			// Check if some signals are overlapping
			errors.AddRange(CheckOverlappingSignals(nProjectHandle, objectGuid, showOnCompile, pgList));
			
			// Receive groups and groups of external devices stop after the signal checks.
			if (!_isTxPg || !localDevice)
			{
				return errors;
			}
			foreach (ConfigParameterGroup pg in pgList)
			{
				// The first enabled match ends the loop, so a group reports at most one
				// DoublePGError. Both groups of a clashing pair report it when each one is
				// checked.
				if (pg.Enabled && pg != this && pg.uiPGN == uiPGN && pg.TxSettings.Destination == TxSettings.Destination)
				{
					// The error gets its own list instance holding the same group objects.
					errors.Add(new DoublePGError(nProjectHandle, objectGuid, showOnCompile, new List<ConfigParameterGroup>(pgList), this));
					break;
				}
			}

			return errors;
		}

		//-------------------
		private List<IJ1939Error> CheckOverlappingSignals(int nProjectHandle, Guid objectGuid, bool showOnCompile, List<ConfigParameterGroup> pgList)
		{
			List<IJ1939Error> errors = new List<IJ1939Error>();
			// Maps a later signal to the earlier signals that overlap it, so that signal's own
			// error also names them when the outer loop reaches it.
			Dictionary<ConfigSignal, List<ConfigSignal>> overlapping = new Dictionary<ConfigSignal, List<ConfigSignal>>();
			// test each signal with following signals in the list
			for (int i = 0; i < SignalList.Count; i++)
			{
				ConfigSignal signal1 = SignalList[i];
				List<ConfigSignal> overlappingSignals;
				if (!overlapping.TryGetValue(signal1, out overlappingSignals))
				{
					overlappingSignals = new List<ConfigSignal>();
				}
				// Each pair is compared once, with k > i. For A, B, C where only A and C overlap:
				// at i=0, A collects [C] and C is mapped to [A]. At i=2, C starts from [A], so
				// both A and C get an error and B gets none.
				for (int k = i + 1; k < SignalList.Count; k++)
				{
					ConfigSignal signal2 = SignalList[k];
					if (signal1.CheckForOverlapping(signal2))
					{
						if (!overlapping.TryGetValue(signal2, out List<ConfigSignal> sig2overlappings))
						{
							sig2overlappings = new List<ConfigSignal>();
							overlapping.Add(signal2, sig2overlappings);
						}
						sig2overlappings.Add(signal1);
						overlappingSignals.Add(signal2);
					}
				}
				// Only signals with at least one partner produce an error.
				if (overlappingSignals.Count > 0)
				{
					errors.Add(new OverlappingSignalError(nProjectHandle, objectGuid, showOnCompile, pgList, this, signal1, overlappingSignals));
				}
			}

			return errors;
		}

		//-------------------
		private bool CheckValidPosition(uint bitPosition, uint bitLength, bool bigEndian)
		{
			// Bit length of the group from its byte length; with ONE_BYTE as 8, a 2-byte group
			// gives 16.
			int bitLengthPg = usLength * J1939Constants.ONE_BYTE;
			if (bigEndian)
			{
				// If big endian: check that the start index is in the PG and the length fits the byte-based limit
				return bitPosition < bitLengthPg && ((int)(bitPosition / J1939Constants.ONE_BYTE) * J1939Constants.ONE_BYTE + J1939Constants.ONE_BYTE - bitPosition % J1939Constants.ONE_BYTE) >= (int)bitLength;
			}
			else
			{
				// If little endian, test start and end index and make sure it's a valid signal at least
				return bitLengthPg > 0 && bitPosition < bitLengthPg && bitLength > 0 && (int)(bitPosition + bitLength - 1) < bitLengthPg;
			}
		}

		//-------------
		public List<ConfigSignal> SignalList { get; set; }
		/// <summary>
		/// Disabled groups are skipped by the duplicate check and always map to IoUnused.
		/// </summary>
		public bool Enabled { get; set; } = true;

		/// <summary>
		/// If true, users may choose from the full PGN range 0-262143.
		/// Otherwise the PGN must keep the type of the current one.
		/// </summary>
		public bool SupportOtherPgTypes { get; set; } = true;

		/// <summary>
		/// Creates a new instance of <see cref="ConfigParameterGroup"/>
		/// </summary>
		/// <param name="isTxPg">Defines whether this is a TX or RX PG</param>
		public ConfigParameterGroup(bool isTxPg)
		{
			IsTxPg = isTxPg;
			SignalList = new List<ConfigSignal>();
			if(IsTxPg)
			{
				TxSettings = new TransmissionSettings
				{
					Mode = TransmissionMode.ChangeOfState,
					CycleTimeFactor = 1
				};
			}
		}

		/// <summary>
		/// Internal wrapper so every PG gets its own signal objects for editing.
		/// </summary>
		public ConfigParameterGroup(bool txPg, ParameterGroup pg)
		{
			// Signals are wrapped in new ConfigSignal objects. The PGN is written to the field
			// directly, bypassing the uiPGN setter and its destination reset. IsTxPg is set last,
			// after the PGN and length.
			this.sName = pg.sName;
			this.byPriority = pg.byPriority;
			this.sDescription = pg.sDescription;
			this.SignalList = new List<ConfigSignal>();
			foreach (Signal s in pg.SignalList)
			{
				SignalList.Add(new ConfigSignal(s));
			}
			_PGN.uiPgn = pg.uiPGN;
			this.usLength = pg.usLength;
			this.IsTxPg = txPg;
		}

		//---------------------------------------------
		/// <summary>
		/// Creates a deep copy of this <see cref="ConfigParameterGroup"/>
		/// </summary>
		/// <returns>The copy</returns>
		public ConfigParameterGroup DeepCopy()
		{
			// MemberwiseClone shares references. The container is cleared so the copy builds its
			// own, with events bound to the copy, and TxSettings and signals are copied
			// separately.
			ConfigParameterGroup newPg = MemberwiseClone() as ConfigParameterGroup;
			if (null != newPg)
			{
				newPg._propertyList = null;
				newPg.TxSettings = TxSettings?.DeepCopy();
				newPg.SignalList = SignalList.Select(signal => signal.DeepCopy()).ToList();
			}
			return newPg;
		}

		private bool _isTxPg;
		//-------------
		/// <summary>
		/// Determines if this PG is a transmit or receive PG.
		/// </summary>
		public bool IsTxPg
		{
			get
			{
				return _isTxPg;
			}
			set
			{
				// No-op when unchanged. Switching to receive keeps any existing TxSettings.
				if (value == _isTxPg)
				{
					return;
				}
				_isTxPg = value;
				// Defaults are created only when none exist, so earlier settings survive a switch
				// back to transmit.
				if (IsTxPg && TxSettings == null)
				{
					// If newly a TX PG, fill up transmission settings
					// with defaults
					TxSettings = new TransmissionSettings
					{
						Mode = TransmissionMode.ChangeOfState,
						CycleTimeFactor = 1,
						Destination = Type == ParameterGroup.PGType.PDU1 ? (byte)255 : (byte)0
					};
				}
			}
		}

		//---------
		private bool CheckValidPgn(object value)
		{
			// Used as the range-check delegate of the PGN property. When restricted, a new PGN
			// must resolve to the same PG type as the current one.
			if (SupportOtherPgTypes)
			{
				return true;
			}
			// Check if it has the same type as the one before
			return new PGN() { uiPgn = (uint)value }.Type == Type;
		}

		//-------------
		/// <summary>
		/// Initializes the PropertyList
		/// </summary>
		private void InitializeProperties()
		{
			_propertyList = new PropertyContainer();
			_propertyList.PropertyValueChanged += new PropertyValueChangedHandler(this.PropertyList_PropertyValueChanged);
			GenericCustomProperty prop = new GenericCustomProperty(PgnId, Strings.PGN, Strings.PGNDescription, Strings.GeneralCategory, uiPGN, typeof(uint));
			// 262143 is the largest 18-bit value, the full PGN range.
			prop.SetRange((object)0, (object)262143);
			prop.CheckRangeDelegate = new GenericCustomProperty.CheckRange(CheckValidPgn);
			_propertyList.Add(prop);
			StringCustomProperty sProp = new StringCustomProperty(NameId, Strings.Name, Strings.PGNameDescription, Strings.GeneralCategory, sName);
			_propertyList.Add(sProp);
			sProp = new StringCustomProperty(DescriptionId, Strings.Description, Strings.DescriptionDescription, Strings.GeneralCategory, sDescription);
			sProp.MultLineEditor = true;
			_propertyList.Add(sProp);
			prop = new GenericCustomProperty(BytesizeId, Strings.LengthBytes, Strings.ByteSizeDescription, Strings.GeneralCategory, usLength, typeof(ushort));
			prop.SetRange((object)1, (object)1785);
			_propertyList.Add(prop);
			// Only receive groups get an editable source address, limited to 0-253.
			if (!IsTxPg)
			{
				prop = new GenericCustomProperty(SourceaddressId, Strings.SourceAddress, Strings.SourceAddressDescription, Strings.GeneralCategory, SourceAddress, typeof(byte));
				prop.SetRange((object)0, (object)253);
				prop.IsVisible = true;
				_propertyList.Add(prop);
			}
			// Transmission-category properties exist only when TxSettings was present at build
			// time; HideTxProperties toggles their visibility.
			if (null != TxSettings)
			{
				prop = new GenericCustomProperty(PriorityId, Strings.Priority, Strings.PriorityDescription, Strings.TransmissionCategory, byPriority, typeof(byte));
				prop.SetRange((object)0, (object)7);
				prop.IsVisible = !HideTxProperties;
				_propertyList.Add(prop);
				prop = new GenericCustomProperty(DestinationId, Strings.DestinationAddress, Strings.DestinationAddressDescription, Strings.TransmissionCategory, TxSettings.Destination, typeof(byte));
				prop.SetRange((object)0, (object)255);
				// Destination is editable only for P2P groups; the PGN change handler re-evaluates
				// this.
				prop.IsReadOnly = Type != ParameterGroup.PGType.P2P;
				prop.IsVisible = !HideTxProperties;
				_propertyList.Add(prop);
				sProp = new StringCustomProperty(TransmissionmodeId, Strings.TransmissionMode, Strings.TransmissionModeDescription, Strings.TransmissionCategory, TxSettings.TransmissionModeString);
				sProp.SetDropDownStyle(new[] { Strings.TransmissionModeCoS, Strings.TransmissionModeCyclic, Strings.TransmissionModeOnRequest, Strings.TransmissionModeTriggered }, false);
				sProp.IsVisible = !HideTxProperties;
				_propertyList.Add(sProp);
				prop = new GenericCustomProperty(CycletimefactorId, Strings.CycleTimeFactor, Strings.CycleTimeFactorDescription, Strings.TransmissionCategory, TxSettings.CycleTimeFactor, typeof(uint));
				prop.IsVisible = !HideTxProperties;
				// Same rule as StartPropertyList: the cycle factor is read-only outside Cyclic
				// mode.
				if (TxSettings.Mode != TransmissionMode.Cyclic)
				{
					prop.IsReadOnly = true;
				}
				_propertyList.Add(prop);
			}
		}

		//-------------
		/// <summary>
		/// Gets the channel type of this pg depending on bus mode (master/slave) and transmit/receive type
		/// </summary>
		/// <param name="bLocalDevice">True if it's the local device (slave), False if it's an external device (master)</param>
		/// <param name="bTxPg">True if it's a transmit PG, False if it's a receive PG</param>
		/// <returns></returns>
		public DeviceObject.ChannelType IoChannelType(bool bLocalDevice, bool bTxPg)
		{
			// Local transmit PDU1 or P2P gives IoInOut. Local receive P2P gives IoInput, and
			// external transmit PDU1 gives IoInput. Every other combination is IoUnused.
			if (!this.Enabled)
			{
				return DeviceObject.ChannelType.IoUnused;
			}
			// PDU1 and P2P PGs transmitted by the local device
			if (bLocalDevice && bTxPg)
			{
				if (this.Type == ParameterGroup.PGType.PDU1 || this.Type == ParameterGroup.PGType.P2P)
				{
					return DeviceObject.ChannelType.IoInOut;
				}
			}
			// P2P PGs received by the local device are inputs
			if (bLocalDevice && !bTxPg && this.Type == ParameterGroup.PGType.P2P)
			{
				return DeviceObject.ChannelType.IoInput;
			}
			if (!bLocalDevice && bTxPg && this.Type == ParameterGroup.PGType.PDU1)
			{
				// PDU1 PGs transmitted by an external device are inputs
				return DeviceObject.ChannelType.IoInput;
			}
			return DeviceObject.ChannelType.IoUnused;
		}

		//-------------
		/// <summary>
		/// This method is called if the PropertyList is changed and updates all properties
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void PropertyList_PropertyValueChanged(object sender, PropertyValueChangedEventArgs e)
		{
			CustomProperty prop = e.ChangedProperty;
			// Events raised during the StartPropertyList refresh are dropped here.
			if (_bChangedEventsDisabled) return;
			switch (prop.Key)
			{
				case PgnId:
					// Goes through the override, which for PDU1 groups resets the destination to
					// 255 and writes it to the container.
					this.uiPGN = (uint)prop.Value;
					if (null != TxSettings)
					{
						this._propertyList[DestinationId].IsReadOnly = Type != ParameterGroup.PGType.P2P;
					}
					break;
				case NameId:
					this.sName = (string)prop.Value;
					break;
				case BytesizeId:
					this.usLength = (ushort)prop.Value;
					break;
				case PriorityId:
					this.byPriority = (byte)prop.Value;
					break;
				case DescriptionId:
					this.sDescription = (string)prop.Value;
					break;
				case TransmissionmodeId:
					// Goes through the PropertyList getter, so the refresh runs again before the
					// cycle factor lock is updated for the new mode.
					this.TxSettings.TransmissionModeString = (string)prop.Value;
					this.PropertyList[CycletimefactorId].IsReadOnly = TxSettings.Mode != TransmissionMode.Cyclic;
					break;
				case CycletimefactorId:
					this.TxSettings.CycleTimeFactor = (uint)prop.Value;
					break;
				case DestinationId:
					this.TxSettings.Destination = (byte)prop.Value;
					break;
				case SourceaddressId:
					// Writes the field directly, bypassing the SourceAddress setter and its
					// container update.
					_bySourceAddress = (byte)prop.Value;
					break;
			}
		}

		private byte _bySourceAddress;

		//-------------------
		public TransmissionSettings TxSettings { get; set; } = null;

		//-------------------
		// Overridden to keep the PropertyList in sync with the PGN
		public override uint uiPGN
		{
			get
			{
				return base.uiPGN;
			}
			set
			{
				// Runs only on an actual change, so writing back a value the container already
				// holds does nothing.
				if (uiPGN != value)
				{
					base.uiPGN = value;
					if (null != _propertyList)
					{
						this._propertyList[PgnId].Value = value;
					}
					// Type is checked after the new PGN is stored; a PDU1 group gets destination
					// 255 in both its settings and the container.
					if (null != TxSettings && Type == ParameterGroup.PGType.PDU1)
					{
						// Reset destination for PDU1 PGs
						TxSettings.Destination = 255;
						if (_propertyList != null)
						{
							this._propertyList[DestinationId].Value = 255;
						}
					}
				}
			}
		}

		//------------------
		public override string sName
		{
			get
			{
				return base.sName;
			}
			set
			{
				if (sName != value)
				{
					base.sName = value;
					if (null != _propertyList)
					{
						this._propertyList[NameId].Value = value;
					}
				}
			}
		}

		//------------------
		public override string sDescription
		{
			get
			{
				return base.sDescription;
			}
			set
			{
				if (sDescription != value)
				{
					base.sDescription = value;
					if (null != _propertyList)
					{
						this._propertyList[DescriptionId].Value = value;
					}
				}
			}
		}

		//------------------
		public override ushort usLength
		{
			get
			{
				return base.usLength;
			}
			set
			{
				if (usLength != value)
				{
					base.usLength = value;
					if (null != _propertyList)
					{
						this._propertyList[BytesizeId].Value = value;
					}
				}
			}
		}

		//------------------
		private bool _bHideTxProperties = false;
		public bool HideTxProperties
		{
			get
			{
				return _bHideTxProperties;
			}
			set
			{
				if (value != _bHideTxProperties)
				{
					_bHideTxProperties = value;
					// Reading PropertyList builds the container if needed; only properties in the
					// transmission category are toggled.
					foreach (CustomProperty prop in PropertyList.Values)
					{
						if (prop.Category == Strings.TransmissionCategory)
						{
							prop.IsVisible = !_bHideTxProperties;
						}
					}
				}
			}
		}

		//------------------
		public override byte byPriority
		{
			get
			{
				return base.byPriority;
			}
			set
			{
				if (byPriority != value)
				{
					base.byPriority = value;
					if (null != _propertyList)
					{
						this._propertyList[PriorityId].Value = value;
					}
				}
			}
		}

		//------------------
		public byte SourceAddress
		{
			get
			{
				return _bySourceAddress;
			}
			set
			{
				if (_bySourceAddress != value)
				{
					_bySourceAddress = value;
					if (null != this._propertyList)
					{
						this._propertyList[SourceaddressId].Value = value;
					}
				}
			}
		}
	}

	//--------------------
	// Sorts the signal nodes by bit position
	public class SignalBitPositionComparer : IComparer
	{
		//----------------
		public int Compare(object x, object y)
		{
			// Pairs that are not both ConfigSignalNode compare as equal.
			if (x is ConfigSignalNode && y is ConfigSignalNode)
			{
				return ((ConfigSignalNode)x).ItemData.Link.BitPos.CompareTo(((ConfigSignalNode)y).ItemData.Link.BitPos);
			}
			return (0);
		}
	}
}
