#region Using directives

using System;

#endregion

namespace PELTELOR.ElreVia.Redundancy
{
    #region Communication enumerations and constants

    /// <summary>
    /// Redundancy service tag ids
    /// </summary>
    internal enum RedundancyServiceTagIds
    {
        /// <summary>
        /// These numbers are identifiers in the redundancy service protocol, so both controllers
        /// must agree on them; renumbering a member changes what is read or written.
        /// </summary>
        TagSessionId = 16,
        TagIpAddressLocalFirstLink = 17,
        TagIpAddressPeerFirstLink = 18,
        TagPortFirstLink = 19,
        TagUseSecondLink = 20,
        TagIpAddressLocalSecondLink = 21,
        TagIpAddressPeerSecondLink = 22,
        TagPortSecondLink = 23,
        TagBootupWaitTime = 24,
        TagTcpWaitTime = 25,
        TagStandbyWaitTime = 26,
        TagLockTimeout = 27,
        TagBootprojectName = 28,
        TagRedundancyTaskName = 29,
        TagServiceWaitTime = 30,
        TagService = 31,
        TagFieldbuses = 32,
        TagEthercatNICSetting = 33,
        TagMacAddress = 34,
        /// <summary>
        /// Values 129 to 131 sit apart from the 16 to 34 block, and the result tags below drop back
        /// to 42 to 44, so members are not in numeric order.
        /// </summary>
        TagRdcysReply = 129,
        TagRedundancyConnectionSettings = 130,
        TagCustomRedundancySettings = 131,
        TagRdcySuccess = 42,
        TagRdcyError = 43,
        TagRdcyState = 44,
    };

    /// <summary>
    /// Command groups
    /// </summary>
    internal enum CommandGroup : ushort
    {
        /// <summary>
        /// This is hexadecimal 7; the redundancy group is decimal 20, which is 0x14.
        /// </summary>
        EtherCAT = 0x0007,
        RedundancyService = 20,
    }

    /// <summary>
    /// Command Ids
    /// </summary>
    internal enum RedundancyServiceIds : ushort
    {
        /// <summary>
        /// Service numbers go on the wire together with CommandGroup.RedundancyService.
        /// </summary>
        WriteRedundancySettings = 1,
        ReadRedundancySettings = 2,
        ReadEthercatNICSetting = 3,
        ReadRedundancyState = 4,
        Switchover = 5,
        Synchronize = 6,
        SetSimulationMode = 7,
        SwitchToStandalone = 8,
        SwitchToActive = 9,
    }

    internal enum EtcCommands : ushort
    {
        GetMasterDeviceAddr = 0x0077
    }

    internal enum EtcServiceTagIds: uint
    {
        /// <summary>
        /// The master list tag 0x81 has the high bit set, unlike the name, description and MAC
        /// tags.
        /// </summary>
        TAG_ETC_MASTERLIST = 0x81,
        TAG_ETC_MASTERNAME = 0x02,
        TAG_ETC_MASTERDESC = 0x03,
        TAG_ETC_MASTERMAC = 0x04
    }

    /// <summary>
    /// Online state of the gateway.
    /// </summary>
    internal enum GatewayOnlineState
    {
        /// <summary>
        /// Default value for an unset field, shown before any check has run.
        /// </summary>
        DontKnow,
        Offline,
        Online
    }

    /// <summary>
    /// Options to create a blkdrvtcp address, at which the engine can find a certain PLC by using IP routing.
    /// </summary>
    [Flags]
    public enum BlockDriverFlags : byte
    {
        /// <summary>
        /// The IP address of the PLC shall be used for the blkdrvtcp address.
        /// </summary>
        ResolveBlkDrvAddressForPlc = 0,
        /// <summary>
        /// The IP address of the gateway shall be used for the blkdrvtcp address.
        /// </summary>
        ResolveBlkDrvAddressForGateway = 1,
        /// <summary>
        /// The address shall be resolved directly.
        /// </summary>
        ResolveBlkDrvAddressDirectly = 2
    }
    #endregion
}
