/*
 * View model for the Modbus serial slave configuration page: timeout, unit ID, input and output
 * assembly sizes, and optional coil and discrete input bit areas. LoadData fills the properties
 * from the connector's host parameter set. SaveData writes them back and then resizes the IO
 * channel parameters through AdjustIOAssemblySize and AdjustIOAssemblySizeBitArea. Which resize
 * helpers run depends on comparing GetConfigVersion with ConfigVersion3510. Property setters raise
 * PropertyChanged, which UpdateHandler uses to track unsaved changes.
 */
using System;
using System.ComponentModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceEditorModbusSerialSlave.Util;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditor;

namespace PELTELOR.ElreVia.DeviceEditorModbusSerialSlave
{
    public class ModbusSerialSlaveModel : AbstractViewModel, IDataErrorInfo
    {
        #region PROPERTIES

        private uint _nTimeout;
        public uint TimeOut
        {
            get { return _nTimeout; }
            set { _nTimeout = value; NotifyPropertyChanged("TimeOut"); }
        }

        private bool _bTimeoutSelected;
        public bool TimeOutSelected
        {
            get { return _bTimeoutSelected; }
            set { _bTimeoutSelected = value; NotifyPropertyChanged("TimeOutSelected"); }
        }

        /// <summary>
        /// Read-only mirror of TimeOutSelected; it raises no change notification of its own.
        /// </summary>
        public bool TimeoutEnabled
        {
            get { return this.TimeOutSelected; }
        }

        private ushort _nInputAssemblySize;
        public ushort InputAssemblySize
        {
            get { return _nInputAssemblySize; }
            set { _nInputAssemblySize = value; NotifyPropertyChanged("InputAssemblySize"); }
        }

        private bool _UpdateableHolding;
        public bool UpdateableHolding
        {
            get { return _UpdateableHolding; }
            set { _UpdateableHolding = value; NotifyPropertyChanged("UpdateableHolding"); }
        }

        /// <summary>
        /// LoadData sets this to true only when the UpdateableHolding parameter exists, and nothing
        /// here sets it back to false.
        /// </summary>
        internal bool UpdateableHoldingEnabled { get; private set; }

        private ushort _nOutputAssemblySize;
        public ushort OutputAssemblySize
        {
            get { return _nOutputAssemblySize; }
            set { _nOutputAssemblySize = value; NotifyPropertyChanged("OutputAssemblySize"); }
        }

        private bool _DistinctBitAreas;
        public bool DistinctBitAreas
        {
            get { return _DistinctBitAreas; }
            set { _DistinctBitAreas = value; NotifyPropertyChanged("DistinctBitAreas"); }
        }

        /// <summary>
        /// True when the DistinctBitAreas parameter exists; SaveData writes the bit area settings
        /// only then.
        /// </summary>
        private bool _DistinctBitAreasEditable;
        public bool DistinctBitAreasEditable
        {
            get { return _DistinctBitAreasEditable; }
            private set { _DistinctBitAreasEditable = value; NotifyPropertyChanged("DistinctBitAreasEditable"); }
        }

        public bool BitAreasEnabled
        {
            get { return this.DistinctBitAreas; }
        }

        private ushort _CoilSize;
        public ushort CoilSize
        {
            get { return _CoilSize; }
            set { _CoilSize = value; NotifyPropertyChanged("CoilSize"); }
        }

        private ushort _DiscreteInputsSize;
        public ushort DiscreteInputsSize
        {
            get { return _DiscreteInputsSize; }
            set { _DiscreteInputsSize = value; NotifyPropertyChanged("DiscreteInputsSize"); }
        }		

        private byte _byUnitID;
        public byte UnitID
        {
            get { return _byUnitID; }
            set { _byUnitID = value; NotifyPropertyChanged("UnitID"); }
        }

        #endregion

        /// <summary>
        /// Asks for a reload only when the changed parameter ID is 10 to 13 or 15 to 18; for
        /// example, 12 reloads, while 14 or 19 do not.
        /// </summary>
        public override bool CheckReload(object sender, ElreVia.DeviceObject.ParameterChangedEventArgs e)
        {
            long id = e.Parameter.Id;
            if ((10 <= id &&
                id <= 13)
                || (15 <= id && id <= 18))
                return true;
            return false;
        }

        #region IDataModel Members

        public override void LoadData(IConnector con)
        {
            ParameterSetAdapter ps = new ParameterSetAdapter(con.HostParameterSet as IParameterSet2);
            InputAssemblySize = ps.ReadNumber<UInt16>(ParamIDs.InputAssemblySize).NumericValue;
            // UpdateableHolding is read only when present, so a connector without it leaves the
            // model's previous value in place.
            if (ps.ReadBool(ParamIDs.UpdateableHolding).Exists)
            {
                this.UpdateableHoldingEnabled = true;
                UpdateableHolding = (bool)ps.ReadBool(ParamIDs.UpdateableHolding);
            }
            OutputAssemblySize = ps.ReadNumber<UInt16>(ParamIDs.OutputAssemblySize).NumericValue;
            TimeOut = ps.ReadNumber<UInt32>(ParamIDs.Timeout).NumericValue;
            // A timeout of 0 means no timeout is selected; SaveData writes 0 back when the
            // selection is off, keeping the two in step.
            TimeOutSelected = TimeOut != 0;

            UnitID = ps.ReadNumber<byte>(ParamIDs.UnitID).NumericValue;

            DistinctBitAreas = ps.ReadBool(ParamIDs.DistinctBitAreas).BooleanValue;
            // The same parameter is read twice: its value sets the flag, and its existence decides
            // whether the bit area settings may be saved.
            DistinctBitAreasEditable = ps.ReadBool(ParamIDs.DistinctBitAreas).Exists;
            CoilSize = ps.ReadNumber<UInt16>(ParamIDs.CoilSize).NumericValue;
            DiscreteInputsSize = ps.ReadNumber<UInt16>(ParamIDs.DiscreteInputsSize).NumericValue;
            
        }

        public override void SaveData(IConnector con)
        {
            ParameterSetAdapter ps = new ParameterSetAdapter(con.HostParameterSet as IParameterSet2);
            ps.Write(ParamIDs.InputAssemblySize, this.InputAssemblySize);
            ps.Write(ParamIDs.UpdateableHolding, this.UpdateableHolding);
            ps.Write(ParamIDs.OutputAssemblySize, OutputAssemblySize);
            if (TimeOutSelected)
                ps.Write(ParamIDs.Timeout, TimeOut);
            else
                ps.Write(ParamIDs.Timeout, 0);

            ps.Write(ParamIDs.UnitID, UnitID);
            // Resizes after the sizes are written and before the bit areas, using
            // UpdateableHolding as the bidirectional flag.
            AdjustIOAssemblySize(con, UpdateableHolding);
            if (DistinctBitAreasEditable)
            {
                ps.Write(ParamIDs.DistinctBitAreas, DistinctBitAreas);
                ps.Write(ParamIDs.CoilSize, CoilSize);
                ps.Write(ParamIDs.DiscreteInputsSize, DiscreteInputsSize);
            }
            // Runs even when the bit area settings were not written, in which case the
            // DistinctBitAreas value loaded earlier still drives it.
            this.AdjustIOAssemblySizeBitArea(con, UpdateableHolding, DistinctBitAreas);
        }
        /// <summary>
        /// At or above ConfigVersion3510 the newer helpers get the bidirectional flag. Older
        /// connectors use the legacy resize, with word-typed channels prefixed IW for inputs and QW
        /// for outputs, which ignores that flag. Nothing happens if the set is not an
        /// IParameterSet2.
        /// </summary>
        internal void AdjustIOAssemblySize(IConnector con, bool bidirectional)
        {
            IParameterSet2 ps = con.HostParameterSet as IParameterSet2;
            if (ps != null)
            {
                if (GetConfigVersion(con) >= ConfigVersion3510)
                {
                    IOParameterUtil2.AdjustInputSize(con, this.InputAssemblySize, bidirectional);
                    IOParameterUtil2.AdjustOutputSize(con, this.OutputAssemblySize);
                }
                else
                {
                    IOParameterUtil.AdjustIOAssemblySize(ps, this.InputAssemblySize, ElreVia.DeviceObject.ChannelType.Input
                        , "localTypes:TBitFieldWord", "IW", Strings.InputsDescription);
                    IOParameterUtil.AdjustIOAssemblySize(ps, this.OutputAssemblySize, ElreVia.DeviceObject.ChannelType.Output
                        , "localTypes:TBitFieldWord", "QW", Strings.OutputsDescription);
                }
            }
        }
        /// <summary>
        /// Applies only to IParameterSet2 sets at or above ConfigVersion3510. With bit areas
        /// enabled, coils get CoilSize plus the bidirectional flag and discrete inputs get
        /// DiscreteInputsSize; otherwise both areas are sized 0.
        /// </summary>
        internal void AdjustIOAssemblySizeBitArea(IConnector con, bool bidirectional, bool bitAreas)
        {
            if (con.HostParameterSet is IParameterSet2 && GetConfigVersion(con) >= ConfigVersion3510)
            {
                if (bitAreas)
                {
                    IOParameterUtil2.AdjustBitSize(con, this.CoilSize, true, bidirectional);
                    IOParameterUtil2.AdjustBitSize(con, this.DiscreteInputsSize, false, false);
                }
                else
                {
                    IOParameterUtil2.AdjustBitSize(con, 0, true, false);
                    IOParameterUtil2.AdjustBitSize(con, 0, false, false);
                }
            }
        }
        /// <summary>
        /// Reads the version from a fixed parameter ID through the adapter; EndUpdateParameters and
        /// both resize methods compare the result with ConfigVersion3510.
        /// </summary>
        internal static uint GetConfigVersion(IConnector con)
        {
            ParameterSetAdapter ps = new ParameterSetAdapter(con.HostParameterSet as IParameterSet2);
            return ps.ReadNumber<uint>(1879052288L).NumericValue;
        }

		#endregion
	
		#region IDataErrorInfo Members
		
		/// <summary>
		/// Validation reports no errors: Error and the indexer return an empty string for every
		/// column.
		/// </summary>
		public string Error 
        {
            get { return string.Empty; }
        }

        public string this[string columnName]
        {
            get 
            {
                if (columnName == "UnitID")
                {
                    return string.Empty;
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        #endregion

        public const uint ConfigVersion3510 = 50659584;

        /// <summary>
        /// Writes the backing field directly, so no PropertyChanged is raised and UpdateHandler
        /// does not mark the model as changed.
        /// </summary>
        internal void UpdateTimeOut(uint timeout)
        {
            _nTimeout = timeout;
        }
    }
}
