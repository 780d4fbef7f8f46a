namespace PELTELOR.ElreVia.ProfinetIO.Config
{
    /// <summary>
    /// The ids of the parameters in which the connectors of PROFINET masters, devices, modules and
    /// submodules keep their configuration. The config version id is the one the GSDML import
    /// writes; the other numbers are plain choices that follow it.
    /// </summary>
    internal enum ConfigParamID
    {
        configVersionID = 1879052288,
        stationNameID = 1879052289,
        ipAddressID = 1879052290,
        slotNumberID = 1879052291,
        subslotNumberID = 1879052292,
        identNrID = 1879052293,
        subslotsID = 1879052294,
        slotsID = 1879052295,
        moduleStateID = 1879052296,
        initializedID = 1879052297,
        swappingInfoID = 1879052298,
        mapIOPSID = 1879052299,
        mapIOCSID = 1879052300,
        slaveFBID = 1879052301,
        sendClockID = 1879052302,
        reductionRatioID = 1879052303,
        watchdogID = 1879052304,
        rtClassID = 1879052305,
        // The peer of port n of a station is kept in the parameters id + n (n from 1 to 15).
        peerStationID = 1879052320,
        peerPortID = 1879052336,
        portDisabledID = 1879052352
    }

    /// <summary>
    /// The module types of the PROFINET connectors: the master's parent connector, the child
    /// connectors of devices, modules and submodules, and the connector of a controller that works
    /// as a PROFINET device.
    /// </summary>
    internal enum ConnectorClass
    {
        PROFINETMaster = 80,
        PROFINET = 81,
        PROFINETModule = 82,
        PROFINETDevice = 83,
        PROFINETSubmodule = 84,
        // Plain choices: no part fixes the module types of logical devices and IO-Link ports.
        LogicalDevice = 85,
        IOLink = 86
    }
}
