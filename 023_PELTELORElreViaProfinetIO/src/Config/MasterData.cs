/*
 * Builds a new MasterConfig from the master connector's parameters: the station name as text and
 * three flags, one for creating swapping info and two, under ioxs, for mapping IOPS and IOCS.
 */
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ProfinetIO.Data;

namespace PELTELOR.ElreVia.ProfinetIO.Config
{
    /// <summary>
    /// Reads the settings of a PROFINET master from its master connector.
    /// </summary>
    internal static class MasterData
    {
        internal static MasterConfig LoadMasterConfig(IConnector masterConnector)
        {
            // Each call returns a fresh object, so callers never share one instance.
            MasterConfig masterConfig = new MasterConfig();
            masterConfig.StationName = ConfigManager.GetParam(masterConnector, ConfigParamID.stationNameID);
            masterConfig.createSwappingInfo = ConfigManager.GetParamBool(masterConnector, ConfigParamID.swappingInfoID);
            masterConfig.ioxs.mapIOPS = ConfigManager.GetParamBool(masterConnector, ConfigParamID.mapIOPSID);
            masterConfig.ioxs.mapIOCS = ConfigManager.GetParamBool(masterConnector, ConfigParamID.mapIOCSID);
            return masterConfig;
        }
    }
}
