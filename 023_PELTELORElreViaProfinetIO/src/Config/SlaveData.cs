/*
 * Moves PROFINET device settings between a SlaveConfig and the device's child connector, whose
 * parameters are keyed by ConfigParamID values and written as text with a type tag such as
 * "STRING", "UINT" or "BOOL". LoadSlaveData fills a config from the connector, while
 * UpdateSlaveIdentification, SaveSlaveParameters and the small classes below write single parts
 * back. The initialized flag that DeviceInitStatus sets to TRUE is the one LoadSlaveData reads
 * into isInitialized.
 */
using System.Globalization;
using System.Net;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ProfinetIO.Data;

namespace PELTELOR.ElreVia.ProfinetIO.Config
{
    /// <summary>
    /// Reads and writes the identification and communication parameters of a PROFINET device at
    /// its child connector.
    /// </summary>
    internal static class SlaveData
    {
        /// <summary>
        /// Overwrites the given config in place rather than making a new one; vendor and device IDs
        /// come from deviceID, so that must be set before the call for them to be filled.
        /// </summary>
        internal static void LoadSlaveData(IConnector connector, SlaveConfig slaveConfig)
        {
            slaveConfig.StationName = ConfigManager.GetParam(connector, ConfigParamID.stationNameID);
            slaveConfig.PNIODeviceID.StationName = slaveConfig.StationName;
            IPAddress address;
            // A missing parameter becomes an empty string, which fails the parse and keeps the
            // earlier IPAddress bytes; a parsed address is stored as its raw bytes, four for IPv4.
            if (IPAddress.TryParse(ConfigManager.GetParam(connector, ConfigParamID.ipAddressID) ?? string.Empty, out address))
            {
                slaveConfig.PNIODeviceID.IPAddress = address.GetAddressBytes();
            }
            slaveConfig.isInitialized = ConfigManager.GetParamBool(connector, ConfigParamID.initializedID);
            slaveConfig.slots = ConfigManager.GetParamArray(connector, ConfigParamID.slotsID);
            // Replaces pdevs, and the next line replaces internalSubmodules with a new one-item
            // list, so earlier entries of both are dropped.
            slaveConfig.pdevs = PDevConfig.Load(connector);
            slaveConfig.module.identNr = ConfigManager.GetParamUShort(connector, ConfigParamID.identNrID, 0);
            slaveConfig.internalSubmodules = new System.Collections.Generic.List<Submodule> { ConfigManager.LoadSubmoduleData(connector) };
            // Each read names its own fallback: identNr 0, send clock 32, reduction ratio 1,
            // watchdog 3 and RT class 1, so with nothing stored IsIRT ends up false.
            slaveConfig.slaveParams.SendClock = ConfigManager.GetParamUShort(connector, ConfigParamID.sendClockID, 32);
            slaveConfig.slaveParams.ReductionRatio = ConfigManager.GetParamUShort(connector, ConfigParamID.reductionRatioID, 1);
            slaveConfig.slaveParams.WatchdogInterval = ConfigManager.GetParamUShort(connector, ConfigParamID.watchdogID, 3);
            slaveConfig.slaveParams.RTClass = ConfigManager.GetParamUShort(connector, ConfigParamID.rtClassID, 1);
            // The GSDML import names a device "<vendor ID> <device ID> <access point>", the IDs in hex.
            string[] identity = slaveConfig.deviceID != null ? slaveConfig.deviceID.Id.Split(' ') : new string[0];
            // Fewer than three parts, as with a null deviceID, leaves vendorID and deviceID as
            // they were.
            if (identity.Length > 2)
            {
                // TryParse sets its out field to 0 when the text is not hex, so a bad part clears
                // the stored ID; "2A" gives 42.
                ushort.TryParse(identity[0], NumberStyles.HexNumber, CultureInfo.InvariantCulture, out slaveConfig.slaveParams.vendorID);
                ushort.TryParse(identity[1], NumberStyles.HexNumber, CultureInfo.InvariantCulture, out slaveConfig.slaveParams.deviceID);
            }
            // RT class 3 is isochronous (IRT) communication.
            slaveConfig.IsIRT = slaveConfig.slaveParams.RTClass == 3;
        }

        /// <summary>
        /// Always writes the station name; a null IPAddress skips the address write, keeping
        /// whatever address the connector had.
        /// </summary>
        internal static void UpdateSlaveIdentification(IConnector connector, SlaveIdentification identification)
        {
            ConfigManager.SetParam(connector, ConfigParamID.stationNameID, "STRING", identification.StationName);
            if (identification.IPAddress != null)
            {
                ConfigManager.SetParam(connector, ConfigParamID.ipAddressID, "STRING", identification.IPAddress);
            }
        }

        /// <summary>
        /// Writes back the four values LoadSlaveData reads with fallbacks, as invariant decimal
        /// text that does not depend on the current culture; a send clock of 32 is written as "32".
        /// </summary>
        internal static void SaveSlaveParameters(IConnector connector, SlaveParams slaveParams)
        {
            ConfigManager.SetParam(connector, ConfigParamID.sendClockID, "UINT", slaveParams.SendClock.ToString(CultureInfo.InvariantCulture));
            ConfigManager.SetParam(connector, ConfigParamID.reductionRatioID, "UINT", slaveParams.ReductionRatio.ToString(CultureInfo.InvariantCulture));
            ConfigManager.SetParam(connector, ConfigParamID.watchdogID, "UINT", slaveParams.WatchdogInterval.ToString(CultureInfo.InvariantCulture));
            ConfigManager.SetParam(connector, ConfigParamID.rtClassID, "UINT", slaveParams.RTClass.ToString(CultureInfo.InvariantCulture));
        }
    }

    /// <summary>
    /// Writes the slot number of a module.
    /// </summary>
    internal static class ModuleData
    {
        internal static void UpdateSlotNumber(IConnector connector, int slotNr)
        {
            ConfigManager.SetParam(connector, ConfigParamID.slotNumberID, "UINT", slotNr.ToString(CultureInfo.InvariantCulture));
        }
    }

    /// <summary>
    /// Writes the subslot number of a submodule.
    /// </summary>
    internal static class SubModuleData2
    {
        internal static void UpdateSubslotNumber(IConnector connector, int subslotNr)
        {
            ConfigManager.SetParam(connector, ConfigParamID.subslotNumberID, "UINT", subslotNr.ToString(CultureInfo.InvariantCulture));
        }
    }

    /// <summary>
    /// Marks a new PROFINET device as initialized once it got its identification.
    /// </summary>
    internal static class DeviceInitStatus
    {
        internal static void MarkInitialized(PELTELOR.ElreVia.Core.Objects.IMetaObject slaveObject)
        {
            IConnector connector = APEnvironment.ConfigController.ConfigManager.GetSlaveChildConnector(APEnvironment.DeviceMgr.CreateInfo(slaveObject.Object));
            ConfigManager.SetParam(connector, ConfigParamID.initializedID, "BOOL", "TRUE");
        }
    }
}
