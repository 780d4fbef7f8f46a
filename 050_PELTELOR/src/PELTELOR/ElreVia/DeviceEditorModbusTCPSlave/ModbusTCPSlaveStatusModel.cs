/*
 * Holds the settings a slave device runs with. Each one is a property that raises PropertyChanged
 * when assigned, so a bound view refreshes. LoadData first uses ParameterSetAdapter to decide
 * which optional values the device has, setting IOScannerVisible and IPMasterVisible, and then
 * reads every value once. CreateWatchpoints then registers one ParameterWatches callback per
 * status parameter; each callback converts the raw value to the property's type. RemoveWatchpoints
 * drops every callback. The visibility flags are set only in LoadData, so LoadData must run for
 * the optional fields to show.
 */
using System;
using System.ComponentModel;
using PELTELOR.ElreVia.DeviceEditorModbusSerialSlave.Util;
using PELTELOR.ElreVia.DeviceEditorProfibusSlave.Util;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorModbusTCPSlave
{
    /// <summary>
    /// The settings that the slave runs with, as the device reports them through the status
    /// parameters (StatusParamIDs). Shown read-only while the application runs.
    /// </summary>
    public class ModbusTCPSlaveStatusModel : INotifyPropertyChanged
    {
        private readonly ParameterWatches watches = new ParameterWatches();
        private uint _nTimeout;
        private bool _bIOScannerActivity;
        private bool _bIOScannerVisible;
        /// <summary>
        /// Stays null until LoadData or a watch assigns it. The setter stores the reference it is
        /// given, so the array is shared with whoever supplied it.
        /// </summary>
        private byte[] _IPMasterAddress;
        private bool _bIPMasterVisible;
        private ushort _nInputAssemblySize;
        private ushort _nOutputAssemblySize;
        private ushort _nPort;
        private byte _nUnitID;

        public event PropertyChangedEventHandler PropertyChanged;

        public uint TimeOut
        {
            get { return _nTimeout; }
            set { _nTimeout = value; NotifyPropertyChanged(nameof(TimeOut)); }
        }
        public bool IOScannerActivity
        {
            get { return _bIOScannerActivity; }
            set { _bIOScannerActivity = value; NotifyPropertyChanged(nameof(IOScannerActivity)); }
        }
        public bool IOScannerVisible
        {
            get { return _bIOScannerVisible; }
            // Private setter: only LoadData decides visibility, based on whether the parameter
            // exists.
            private set { _bIOScannerVisible = value; NotifyPropertyChanged(nameof(IOScannerVisible)); }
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
        public ushort OutputAssemblySize
        {
            get { return _nOutputAssemblySize; }
            set { _nOutputAssemblySize = value; NotifyPropertyChanged(nameof(OutputAssemblySize)); }
        }
        public ushort Port
        {
            get { return _nPort; }
            set { _nPort = value; NotifyPropertyChanged(nameof(Port)); }
        }
        public byte UnitID
        {
            get { return _nUnitID; }
            set { _nUnitID = value; NotifyPropertyChanged(nameof(UnitID)); }
        }

        /// <summary>
        /// Reads which status values the device has and the values they hold before the device is
        /// read.
        /// </summary>
        public void LoadData(IConnector con)
        {
            // The host set is cast with as, so a set that is not an IParameterSet2 reaches the
            // adapter as null.
            ParameterSetAdapter parSetAdapter = new ParameterSetAdapter(con.HostParameterSet as IParameterSet2);
            // Visibility depends only on Exists, so a parameter that is present shows even when
            // its value is false or empty.
            IOScannerVisible = parSetAdapter.ReadBool(StatusParamIDs.IOScannerActivity).Exists;
            IPMasterVisible = parSetAdapter.ReadArray<byte>(StatusParamIDs.IPMasterAddress).Exists;

            TimeOut = parSetAdapter.ReadNumber<uint>(StatusParamIDs.Timeout).NumericValue;
            // The boolean and array results are cast explicitly, while numbers are taken through
            // NumericValue at the requested width: uint, ushort or byte.
            IOScannerActivity = (bool)parSetAdapter.ReadBool(StatusParamIDs.IOScannerActivity);
            IPMasterAddress = (byte[])parSetAdapter.ReadArray<byte>(StatusParamIDs.IPMasterAddress);
            InputAssemblySize = parSetAdapter.ReadNumber<ushort>(StatusParamIDs.InputAssemblySize).NumericValue;
            OutputAssemblySize = parSetAdapter.ReadNumber<ushort>(StatusParamIDs.OutputAssemblySize).NumericValue;
            Port = parSetAdapter.ReadNumber<ushort>(StatusParamIDs.Port).NumericValue;
            UnitID = parSetAdapter.ReadNumber<byte>(StatusParamIDs.UnitID).NumericValue;
        }

        public void CreateWatchpoints(IConnector con)
        {
            watches.Watch(con, StatusParamIDs.Timeout, value => TimeOut = Convert.ToUInt32(value));
            watches.Watch(con, StatusParamIDs.IOScannerActivity, value => IOScannerActivity = Convert.ToBoolean(value));
            // A byte array is used as it is. An object array is narrowed item by item with
            // Convert.ToByte, so object[] {1, 2, 3, 4} becomes byte[] {1, 2, 3, 4}, and an item
            // above 255 throws OverflowException. Anything else, null included, becomes an empty
            // array.
            watches.Watch(con, StatusParamIDs.IPMasterAddress, value => IPMasterAddress = value as byte[] ?? Array.ConvertAll(value as object[] ?? new object[0], Convert.ToByte));
            // Convert.ToUInt16 throws OverflowException for values outside 0 to 65535, such as
            // 70000. Converting null gives 0, and Convert.ToBoolean of null gives false.
            watches.Watch(con, StatusParamIDs.InputAssemblySize, value => InputAssemblySize = Convert.ToUInt16(value));
            watches.Watch(con, StatusParamIDs.OutputAssemblySize, value => OutputAssemblySize = Convert.ToUInt16(value));
            watches.Watch(con, StatusParamIDs.Port, value => Port = Convert.ToUInt16(value));
            watches.Watch(con, StatusParamIDs.UnitID, value => UnitID = Convert.ToByte(value));
        }

        public void RemoveWatchpoints()
        {
            watches.RemoveAll();
        }

        private void NotifyPropertyChanged(string propertyName)
        {
            // Checks for subscribers first, because raising an event that has no handlers would
            // throw a NullReferenceException.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
