/*
 * View model for the settings of a Modbus TCP server connector: timeout, socket closing, IO
 * scanner, master IP, port and bind option, unit ID, input and output register counts, and the
 * coil and discrete-input bit areas. LoadData reads these from the connector's host parameter set
 * and resizes the IO channels. SaveData writes them back, then resizes the register channels and
 * the bit areas. Which resize routines run depends on the configuration version in the parameter
 * set, compared against ConfigVersion3510. The visible and editable flags record which parameters
 * exist so that SaveData skips optional ones, and IDataErrorInfo checks the unit ID text.
 */
using System.ComponentModel;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceEditor.Util;
using PELTELOR.ElreVia.DeviceEditorModbusSerialSlave.Util;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditorModbusSerialSlave;

namespace PELTELOR.ElreVia.DeviceEditorModbusTCPSlave
{
    public class ModbusTCPSlaveModel : AbstractViewModel, IDataErrorInfo
    {
		/// <summary>
		/// At or above this version, IOParameterUtil2 channels and bit areas are used; below it,
		/// the older word channels are used.
		/// </summary>
		public const uint ConfigVersion3510 = 0x03050100;

        #region data properties

        private uint _nTimeout;
		private bool _bTimeoutSelected;
        private bool _bCloseTCPsocketAtTimeout;
        private bool _bIOScannerActivity;
        private bool _bIOScannerVisible;
        private byte[] _IPMasterAddress;
        private bool _bIPMasterVisible;
        private ushort _nInputAssemblySize;
        private bool _UpdateableHolding;
        private ushort _nOutputAssemblySize;
        /// <summary>
        /// Defaults to 502, the standard Modbus TCP port, until LoadData reads the Port parameter.
        /// </summary>
        private ushort _nPort = 502;
        private bool _DistinctBitAreas;
        private bool _DistinctBitAreasEditable;
        private ushort _CoilSize;
        private ushort _DiscreteInputsSize;
        private byte _EtherNetProtocol;
        private bool _bEthernetProtocolVisible;
        /// <summary>
        /// Stays true until the first LoadData replaces it with whether the Port parameter exists.
        /// </summary>
        private bool _bPortEditable = true;
        private bool _bindPort;
        private bool _bindPortEditable;
        /// <summary>
        /// Held as text and checked by the indexer; stays null until LoadData reads a nonzero unit
        /// ID.
        /// </summary>
        private string _sUnitID;
        private bool _UnitIDVisible;
        /// <summary>
        /// Set by the first LoadData, so the checks for port, IO scanner and master IP parameters
        /// run once per model instance.
        /// </summary>
        private bool _bInit;

        public uint TimeOut
		{
			get { return _nTimeout; }
			set { _nTimeout = value; NotifyPropertyChanged(nameof(TimeOut)); }
		}
        public bool TimeOutSelected
        {
            get { return _bTimeoutSelected; }
            set { _bTimeoutSelected = value; NotifyPropertyChanged(nameof(TimeOutSelected)); }
        }

        /// <summary>
        /// Read-only mirror of TimeOutSelected, with no change notification of its own.
        /// </summary>
        public bool TimeoutEnabled
		{
			get { return TimeOutSelected; }
		}

        public bool CloseTCPsocketAtTimeout
        {
            get { return _bCloseTCPsocketAtTimeout; }
            set { _bCloseTCPsocketAtTimeout = value; NotifyPropertyChanged(nameof(CloseTCPsocketAtTimeout)); }
        }

        public bool IOScannerActivity
        {
            get { return _bIOScannerActivity; }
            set { _bIOScannerActivity = value; NotifyPropertyChanged(nameof(IOScannerActivity)); }
        }
        public bool IOScannerVisible
        {
            get { return _bIOScannerVisible; }
            set { _bIOScannerVisible = value; NotifyPropertyChanged(nameof(IOScannerVisible)); }
        }

		public byte[] IPMasterAddress
		{
			get { return _IPMasterAddress; }
			set { _IPMasterAddress = value; NotifyPropertyChanged(nameof(IPMasterAddress)); }
		}
        public bool IPMasterVisible
        {
            get { return _bIPMasterVisible; }
			private set { _bIPMasterVisible = value; NotifyPropertyChanged(nameof(IPMasterVisible)); }
        }

		public ushort InputAssemblySize
		{
			get { return _nInputAssemblySize; }
			set { _nInputAssemblySize = value; NotifyPropertyChanged(nameof(InputAssemblySize)); }
		}
		public bool UpdateableHolding
		{
			get { return _UpdateableHolding; }
			set { _UpdateableHolding = value; NotifyPropertyChanged(nameof(UpdateableHolding)); }
		}
		public ushort OutputAssemblySize
		{
			get { return _nOutputAssemblySize; }
			set { _nOutputAssemblySize = value; NotifyPropertyChanged(nameof(OutputAssemblySize)); }
		}
        
        public bool DistinctBitAreas
        {
	        get { return _DistinctBitAreas; }
	        set { _DistinctBitAreas = value; NotifyPropertyChanged(nameof(DistinctBitAreas)); }
        }
        public bool DistinctBitAreasEditable
        {
	        get { return _DistinctBitAreasEditable; }
	        private set { _DistinctBitAreasEditable = value; NotifyPropertyChanged(nameof(DistinctBitAreasEditable)); }
        }
        /// <summary>
        /// Read-only mirror of DistinctBitAreas, with no change notification of its own.
        /// </summary>
        public bool BitAreasEnabled
		{
			get { return DistinctBitAreas; }
		}
        public ushort CoilSize
        {
            get { return _CoilSize; }
            set { _CoilSize = value; NotifyPropertyChanged(nameof(CoilSize)); }
        }
        public ushort DiscreteInputsSize
        {
			get { return _DiscreteInputsSize; }
            set { _DiscreteInputsSize = value; NotifyPropertyChanged(nameof(DiscreteInputsSize)); }
        }

		public byte EtherNetProtocol
		{
			get { return _EtherNetProtocol; }
			set { _EtherNetProtocol = value; NotifyPropertyChanged(nameof(EtherNetProtocol)); }
		}
		public bool EthernetProtocolVisible
		{
			get { return _bEthernetProtocolVisible; }
			private set { _bEthernetProtocolVisible = value; NotifyPropertyChanged(nameof(EthernetProtocolVisible)); }
		}

		public ushort Port
	    {
		    get { return _nPort; }
		    set { _nPort = value; NotifyPropertyChanged(nameof(Port)); }
	    }
		public bool PortEditable
		{
			get { return _bPortEditable; }
			private set { _bPortEditable = value; NotifyPropertyChanged(nameof(PortEditable)); }
		}

        public bool BindPort
        {
            get { return _bindPort; }
            set { _bindPort = value; NotifyPropertyChanged(nameof(BindPort)); }
        }
        public bool BindPortEditable
        {
            get { return _bindPortEditable; }
            private set { _bindPortEditable = value; NotifyPropertyChanged(nameof(BindPortEditable)); }
        }

		public string UnitID
		{
			get { return _sUnitID; }
			set { _sUnitID = value; NotifyPropertyChanged(nameof(UnitID)); }
		}
		public bool UnitIDVisible
		{
			get { return _UnitIDVisible; }
			private set { _UnitIDVisible = value; NotifyPropertyChanged(nameof(UnitIDVisible)); }
		}
        #endregion
        
		public override bool CheckReload(object sender, ParameterChangedEventArgs e)
        {
            long id = e.Parameter.Id;
			// UnitID is not in this list, so a change to it alone does not reload this model.
			if (id == ParamIDs.Timeout
				|| id == ParamIDs.CloseTCPsocketAtTimeout
				|| id == ParamIDs.IOScannerActivity
				|| id == ParamIDs.IPMasterAddress
				|| id == ParamIDs.InputAssemblySize
				|| id == ParamIDs.OutputAssemblySize
				|| id == ParamIDs.Port
				|| id == ParamIDs.BindPort
				|| id == ParamIDs.UpdateableHolding
				|| id == ParamIDs.DistinctBitAreas
				|| id == ParamIDs.CoilSize
				|| id == ParamIDs.DiscreteInputsSize)
				return true;
			return false;
		}
		
        public override void LoadData(IConnector con)
        {
            ParameterSetAdapter parSetAdapter = new ParameterSetAdapter(con.HostParameterSet as IParameterSet2);

            if (!_bInit)
            {
            	PortEditable = parSetAdapter.ReadNumber<ushort>(ParamIDs.Port).Exists;
                IOScannerVisible = parSetAdapter.ReadBool(ParamIDs.IOScannerActivity).Exists;
                IPMasterVisible = parSetAdapter.ReadArray<byte>(ParamIDs.IPMasterAddress).Exists;
                _bInit = true;
            }
			InputAssemblySize = parSetAdapter.ReadNumber<ushort>(ParamIDs.InputAssemblySize).NumericValue;
            UpdateableHolding = (bool)parSetAdapter.ReadBool(ParamIDs.UpdateableHolding);
            OutputAssemblySize = parSetAdapter.ReadNumber<ushort>(ParamIDs.OutputAssemblySize).NumericValue;

            TimeOut = parSetAdapter.ReadNumber<uint>(ParamIDs.Timeout).NumericValue;
            // workaround, deactivate timeout by writing timeout = 0 instead of writing timeoutselected = FALSE
			TimeOutSelected = (TimeOut != 0);

			CloseTCPsocketAtTimeout = (bool)parSetAdapter.ReadBool(ParamIDs.CloseTCPsocketAtTimeout);
			IOScannerActivity = (bool)parSetAdapter.ReadBool(ParamIDs.IOScannerActivity);

			IPMasterAddress = (byte[])(parSetAdapter.ReadArray<byte>(ParamIDs.IPMasterAddress));

			Port = parSetAdapter.ReadNumber<ushort>(ParamIDs.Port).NumericValue;
			BindPortEditable = parSetAdapter.ReadBool(ParamIDs.BindPort).Exists;
			BindPort = (bool)parSetAdapter.ReadBool(ParamIDs.BindPort);
			
			byte unitID = parSetAdapter.ReadNumber<byte>(ParamIDs.UnitID).NumericValue;
			// A unit ID of 0 leaves UnitID as it was, which on a new model is null.
			if (unitID != 0)
				UnitID = unitID.ToString();

			UnitIDVisible = parSetAdapter.ReadNumber<byte>(ParamIDs.UnitID).Exists;

			DistinctBitAreas = (bool)parSetAdapter.ReadBool(ParamIDs.DistinctBitAreas);
			DistinctBitAreasEditable = parSetAdapter.ReadBool(ParamIDs.DistinctBitAreas).Exists;
			CoilSize = parSetAdapter.ReadNumber<ushort>(ParamIDs.CoilSize).NumericValue;
            DiscreteInputsSize = parSetAdapter.ReadNumber<ushort>(ParamIDs.DiscreteInputsSize).NumericValue;

            // Sizes the IO channels to the counts just read, so a load can itself change the
            // parameter set.
            AdjustIOAssemblySize(con, UpdateableHolding);
        }

        public override void SaveData(IConnector con)
        {
            ParameterSetAdapter parSetAdapter = new ParameterSetAdapter(con.HostParameterSet as IParameterSet2);

            parSetAdapter.Write(ParamIDs.InputAssemblySize, InputAssemblySize);
            parSetAdapter.Write(ParamIDs.UpdateableHolding, UpdateableHolding);
			parSetAdapter.Write(ParamIDs.OutputAssemblySize, OutputAssemblySize);
			// Example: TimeOut 500 with TimeOutSelected false saves 0, and the next LoadData gives
			// TimeOut 0 with TimeOutSelected false, so the 500 is not kept.
			if (TimeOutSelected)
			{
				parSetAdapter.Write(ParamIDs.Timeout, TimeOut);
			}
			else
			{
				parSetAdapter.Write(ParamIDs.Timeout, 0);
			}
            parSetAdapter.Write(ParamIDs.CloseTCPsocketAtTimeout, CloseTCPsocketAtTimeout);

            // Optional parameters are written only when the first LoadData found them.
            if (IOScannerVisible)
                parSetAdapter.Write(ParamIDs.IOScannerActivity, IOScannerActivity);
			if (IPMasterVisible)
				parSetAdapter.Write(ParamIDs.IPMasterAddress, IPMasterAddress);

			parSetAdapter.Write(ParamIDs.Port, Port);
			if (BindPortEditable)
			{
				parSetAdapter.Write(ParamIDs.BindPort, BindPort);
			}

			byte unitID = 0;
			// Text that does not parse leaves the UnitID parameter as it was, so range errors shown
			// by validation are not saved.
			if (ConvertIEC.TryParseNumeric(UnitID, out unitID))
				parSetAdapter.Write(ParamIDs.UnitID, unitID);

			// The register channels are resized before the bit-area parameters are written, and
			// the bit areas are resized last from this model's values.
			AdjustIOAssemblySize(con, UpdateableHolding);

			if (DistinctBitAreasEditable)
			{
				parSetAdapter.Write(ParamIDs.DistinctBitAreas, DistinctBitAreas);
				parSetAdapter.Write(ParamIDs.CoilSize, CoilSize);
				parSetAdapter.Write(ParamIDs.DiscreteInputsSize, DiscreteInputsSize);
			}

			AdjustIOAssemblySizeBitArea(con, UpdateableHolding, DistinctBitAreas);
		}

        internal void AdjustIOAssemblySize(IConnector con, bool bidirectional)
        {
            var paramSet = con.HostParameterSet as IParameterSet2;
            if (paramSet != null)
            {
                // Newer configurations use IOParameterUtil2, where only the input side takes the
                // bidirectional flag; older ones get word channels typed localTypes:TBitFieldWord
                // with the prefixes IW and QW.
                if (GetConfigVersion(con) >= ConfigVersion3510)
                {
	                IOParameterUtil2.AdjustInputSize(con, InputAssemblySize, bidirectional);
	                IOParameterUtil2.AdjustOutputSize(con, OutputAssemblySize);
                }
                else
                {
                	IOParameterUtil.AdjustIOAssemblySize(paramSet, InputAssemblySize, ChannelType.Input, "localTypes:TBitFieldWord", "IW", Strings.InputsDescription);
                	IOParameterUtil.AdjustIOAssemblySize(paramSet, OutputAssemblySize, ChannelType.Output, "localTypes:TBitFieldWord", "QW", Strings.OutputsDescription);
                }
			}
        }


        internal void AdjustIOAssemblySizeBitArea(IConnector con, bool bidirectional, bool bitAreas)
        {
	        var paramSet = con.HostParameterSet as IParameterSet2;
	        // Below ConfigVersion3510 this method changes nothing.
	        if (paramSet != null && GetConfigVersion(con) >= ConfigVersion3510)
	        {
		        // With bit areas off, both lengths become 0; for example, CoilSize 16 with
		        // DistinctBitAreas false gives coilLen 0. Coils are bidirectional only when both
		        // the holding flag and bit areas are on, and discrete inputs never are.
		        var coilLen = bitAreas ? CoilSize : (ushort)0;
		        var discrLen = bitAreas ? DiscreteInputsSize : (ushort)0;
		        IOParameterUtil2.AdjustBitSize(con, coilLen, true, bidirectional && bitAreas);
		        IOParameterUtil2.AdjustBitSize(con, discrLen, false, false);
	        }
        }

        internal static uint GetConfigVersion(IConnector con)
        {
            ParameterSetAdapter parSetAdapter = new ParameterSetAdapter(con.HostParameterSet as IParameterSet2);
            // Every version comparison in this model and in the update factory goes through this
            // read of parameter 0x70001000.
            return parSetAdapter.ReadNumber<uint>(0x70001000).NumericValue;
        }

        public string Error
		{
			// Reports no object-level error; only the indexer returns messages.
			get { return string.Empty; }
		}

		public string this[string columnName]
		{
			get
			{
				if (columnName == "UnitID")
				{
					string msg;
					// Accepts only numbers from 1 to 247; msg holds the validator's message, which
					// is returned for the UnitID column, and other columns are not checked.
					Validator.CheckNumber<byte>(UnitID, out msg, 1, 247);
					return msg;
				}

				return string.Empty;
			}
		}

	    internal void UpdateTimeOut(uint timeout)
	    {
		    // Sets the field without NotifyPropertyChanged, so bound views are not told of the
		    // change; the same holds for UpdateCloseTCPsocketAtTimeout.
		    _nTimeout = timeout;
	    }
	    internal void UpdateCloseTCPsocketAtTimeout(bool closeTCPsocketAtTimeout)
	    {
		    _bCloseTCPsocketAtTimeout = closeTCPsocketAtTimeout;
	    }
    }
}
