/*
 * Holds six status values of a slave device as strings and raises PropertyChanged on each
 * assignment so that a bound view refreshes. LoadData fills them once from the host parameter set.
 * CreateWatchpoints then registers one ParameterWatches callback per parameter; each callback
 * converts the new value to a string and sets the matching property. RemoveWatchpoints drops all
 * of these callbacks. Both the first read and later updates go through the same property setters,
 * so both notify in the same way.
 */
using System;
using System.ComponentModel;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditorProfibusSlave.Util;

namespace PELTELOR.ElreVia.DeviceEditorProfibusSlave
{
    /// <summary>
    /// The status of the slave as the device reports it, shown read-only on the configuration
    /// page while the application runs. The values are shown as the device gives them.
    /// </summary>
    internal class DPSlaveDeviceStatus : INotifyPropertyChanged
    {
        /// <summary>
        /// One instance keeps every callback registered by CreateWatchpoints, so RemoveWatchpoints
        /// can drop them all in one call.
        /// </summary>
        private readonly ParameterWatches watches = new ParameterWatches();
        private string _address;
        private string _baudrate;
        private string _networkStatus;
        private string _moduleStatus;
        private string _telegram;
        private string _softwareVersion;

        public event PropertyChangedEventHandler PropertyChanged;

        public string Address
        {
            get { return _address; }
            // Notifies on every assignment, even when the new value equals the old one.
            set { _address = value; NotifyPropertyChanged("Address"); }
        }
        public string Baudrate
        {
            get { return _baudrate; }
            set { _baudrate = value; NotifyPropertyChanged("Baudrate"); }
        }
        public string NetworkStatus
        {
            get { return _networkStatus; }
            set { _networkStatus = value; NotifyPropertyChanged("NetworkStatus"); }
        }
        public string ModuleStatus
        {
            get { return _moduleStatus; }
            set { _moduleStatus = value; NotifyPropertyChanged("ModuleStatus"); }
        }
        public string Telegram
        {
            get { return _telegram; }
            set { _telegram = value; NotifyPropertyChanged("Telegram"); }
        }
        public string SoftwareVersion
        {
            get { return _softwareVersion; }
            set { _softwareVersion = value; NotifyPropertyChanged("SoftwareVersion"); }
        }

        /// <summary>
        /// Shows the values that the status parameters hold before the device is read; a missing
        /// parameter shows nothing.
        /// </summary>
        public void LoadData(IConnector con)
        {
            Address = ReadValue(con, OnlineParamIDs.Address);
            Baudrate = ReadValue(con, OnlineParamIDs.Baudrate);
            NetworkStatus = ReadValue(con, OnlineParamIDs.NetworkStatus);
            ModuleStatus = ReadValue(con, OnlineParamIDs.ModuleStatus);
            Telegram = ReadValue(con, OnlineParamIDs.Telegram);
            SoftwareVersion = ReadValue(con, OnlineParamIDs.SoftwareVersion);
        }

        public void CreateWatchpoints(IConnector con)
        {
            // Convert.ToString turns a null value into an empty string, so a cleared value shows
            // as blank instead of failing.
            watches.Watch(con, OnlineParamIDs.Address, value => Address = Convert.ToString(value));
            watches.Watch(con, OnlineParamIDs.Baudrate, value => Baudrate = Convert.ToString(value));
            watches.Watch(con, OnlineParamIDs.NetworkStatus, value => NetworkStatus = Convert.ToString(value));
            watches.Watch(con, OnlineParamIDs.ModuleStatus, value => ModuleStatus = Convert.ToString(value));
            watches.Watch(con, OnlineParamIDs.Telegram, value => Telegram = Convert.ToString(value));
            watches.Watch(con, OnlineParamIDs.SoftwareVersion, value => SoftwareVersion = Convert.ToString(value));
        }

        public void RemoveWatchpoints()
        {
            watches.RemoveAll();
        }

        /// <summary>
        /// Looks the parameter up by id in the host set and returns its Value unchanged; a missing
        /// parameter gives string.Empty rather than null.
        /// </summary>
        private static string ReadValue(IConnector con, long parameterId)
        {
            IParameter parameter = con.HostParameterSet.GetParameter(parameterId);
            return parameter != null ? parameter.Value : string.Empty;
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
