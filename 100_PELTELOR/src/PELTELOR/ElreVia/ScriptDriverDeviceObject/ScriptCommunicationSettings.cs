/*
 * Exposes a device's communication settings to scripts as properties, and reads through the owning
 * ScriptDeviceObject on every access instead of caching anything. Each getter asks the parent for
 * the current readable device and casts its communication settings to the interface version the
 * property needs. When the settings object does not implement that version, the getter returns a
 * fixed fallback. The only write, the encryption flag, goes through the parent's writeable-copy
 * mechanism. The only stored state is the parent reference, so a wrapper obtained earlier still
 * reflects later changes made through the parent.
 */
using System;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;

namespace PELTELOR.ElreVia.ScriptDriverDeviceObject
{
    class ScriptCommunicationSettings : IScriptCommunicationSettings2
    {
        #region Construction
        /// <summary>
        /// The device wrapper that every property reads from and writes through.
        /// </summary>
        private readonly ScriptDeviceObject _parent;
        public ScriptCommunicationSettings(ScriptDeviceObject parent)
        {
            _parent = parent;
        }
        #endregion

        #region helpers
        /// <summary>
        /// Casts the current settings with 'as', so the result is null when the settings object
        /// does not implement T. Callers use that null to choose their fallback value.
        /// </summary>
        private T GetReadable<T>() where T : class, ICommunicationSettings
        {
            ICommunicationSettings commSettings = _parent.GetReadable().CommunicationSettings;
            return commSettings as T;
        }
        /// <summary>
        /// Runs the action on the communication settings of a writeable device copy supplied by the
        /// parent.
        /// </summary>
        private void PerformWithWriteableCopy(Action<ICommunicationSettings> action)
        {
            _parent.PerformWithWriteableCopy(device => action(device.CommunicationSettings));
        }
        #endregion

        #region IScriptCommunicationSettings2
        public Guid gateway_guid
        {
            get
            {
                return GetReadable<ICommunicationSettings>().Gateway;
            }
        }
        public string device_address
        {
            get
            {
                var address = GetReadable<ICommunicationSettings>().Address;
                // An unset address yields an empty string instead of null, the same result
                // get_address on the parent gives.
                return address == null ? "" : address.ToString();
            }
        }
        public bool prompt_at_login
        {
            get
            {
                return GetReadable<ICommunicationSettings>().PromptAtLogin;
            }
        }
        public bool secure_online_mode // online connection shall be encrypted
        {
            get
            {
                ICommunicationSettings2 cs2 = GetReadable<ICommunicationSettings2>();
                // Settings that do not implement ICommunicationSettings2 report false.
                return cs2 == null ? false : cs2.SecureOnlineMode;
            }
        }
        public string device_name
        {
            get
            {
                ICommunicationSettings2 cs2 = GetReadable<ICommunicationSettings2>();
                // A missing interface and a null name both become "".
                return cs2 == null ? "" : cs2.Name ?? "";
            }
        }
        public int monitoring_interval_msec
        {
            get
            {
                var cs4 = GetReadable<ICommunicationSettings4>();
                // Without ICommunicationSettings4 no interval is available, so a fixed 200 ms is
                // reported. monitoring_interval then yields a TimeSpan of 0.2 seconds.
                if (cs4 == null)
                {
                    const int defaultRefreshInterval = 200;
                    return defaultRefreshInterval;
                }
                return cs4.MonitoringIntervalMsec;
            }
        }
        public TimeSpan monitoring_interval
        {
            get
            {
                return TimeSpan.FromMilliseconds(monitoring_interval_msec);
            }
        }
        public DeviceTrackingMode TrackingMode
        {
            get
            {
                var cs5 = GetReadable<ICommunicationSettings5>();
                // Without ICommunicationSettings5, DeviceTrackingMode.None is reported.
                if (cs5 == null)
                    return DeviceTrackingMode.None;
                return cs5.TrackingMode;
            }
        }
        public string scanned_device_name
        {
            get
            {
                // Every scanned_* property follows the same chain: a missing
                // ICommunicationSettings5, missing scan information or a null field each yield "",
                // so scripts never receive null.
                var cs5 = GetReadable<ICommunicationSettings5>();
                if (cs5 == null)
                    return "";
                var scanInfo = cs5.ScanInformation;
                if (scanInfo == null)
                    return "";
                return scanInfo.DeviceName ?? "";
            }
        }
        public string scanned_ip_address_and_port
        {
            get
            {
                var cs5 = GetReadable<ICommunicationSettings5>();
                if (cs5 == null)
                    return "";
                var scanInfo = cs5.ScanInformation;
                if (scanInfo == null)
                    return "";
                return scanInfo.IPAddressAndPort ?? "";
            }
        }
        public string scanned_target_id
        {
            get
            {
                var cs5 = GetReadable<ICommunicationSettings5>();
                if (cs5 == null)
                    return "";
                var scanInfo = cs5.ScanInformation;
                if (scanInfo == null)
                    return "";
                return scanInfo.TargetID ?? "";
            }
        }
        public string scanned_target_name
        {
            get
            {
                var cs5 = GetReadable<ICommunicationSettings5>();
                if (cs5 == null)
                    return "";
                var scanInfo = cs5.ScanInformation;
                if (scanInfo == null)
                    return "";
                return scanInfo.TargetName ?? "";
            }
        }
        public string scanned_target_type
        {
            get
            {
                var cs5 = GetReadable<ICommunicationSettings5>();
                if (cs5 == null)
                    return "";
                var scanInfo = cs5.ScanInformation;
                if (scanInfo == null)
                    return "";
                return scanInfo.TargetType ?? "";
            }
        }
        public string scanned_target_vendor
        {
            get
            {
                var cs5 = GetReadable<ICommunicationSettings5>();
                if (cs5 == null)
                    return "";
                var scanInfo = cs5.ScanInformation;
                if (scanInfo == null)
                    return "";
                return scanInfo.TargetVendor ?? "";
            }
        }
        public string scanned_target_version
        {
            get
            {
                var cs5 = GetReadable<ICommunicationSettings5>();
                if (cs5 == null)
                    return "";
                var scanInfo = cs5.ScanInformation;
                if (scanInfo == null)
                    return "";
                return scanInfo.TargetVersion ?? "";
            }
        }
        public bool is_communication_encrypted
        {
            get
            {
                // Unlike the other getters, this one has no fallback. Settings that do not
                // implement ICommunicationSettings6 raise InvalidOperationException.
                var communicationSettings = GetReadable<ICommunicationSettings6>();
                if (communicationSettings != null)
                    return communicationSettings.IsCommunicationEncrypted;
                else
                    throw new InvalidOperationException(Strings.ThisOperationNeedsAtLeastICommunicationSettings6);
            }
            set
            {
                // The cast and the throw run inside the action on the writeable copy, so writes
                // get the same ICommunicationSettings6 check as reads.
                PerformWithWriteableCopy(delegate(ICommunicationSettings cs)
                {
                    var communicationSettings = cs as ICommunicationSettings6;
                    if (communicationSettings != null)
                    {
                        communicationSettings.IsCommunicationEncrypted = value;
                    }
                    else
                        throw new InvalidOperationException(Strings.ThisOperationNeedsAtLeastICommunicationSettings6);
                });
            }
        }
        #endregion
    }
}
