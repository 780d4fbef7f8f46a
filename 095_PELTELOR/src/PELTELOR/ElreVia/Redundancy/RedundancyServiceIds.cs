namespace PELTELOR.ElreVia.Redundancy
{
    /// <summary>
    /// Service group of the redundancy services.
    /// </summary>
    internal enum AP_Constants : long
    {
        APGID = 0x0120,
    }

    /// <summary>
    /// Services of the redundancy service group.
    /// </summary>
    internal enum APServiceIDs
    {
        RedundancySettingsRead = 0x01,
        RedundancySettingsWrite = 0x02,
        RedundancyStatusRead = 0x03,
        RedundancyActiveToStandby = 0x04,
        RedundancyPassiveToSimulation = 0x05,
        RedundancySynchronize = 0x06,
        RedundancyActiveToStandalone = 0x07,
        RedundancyNotMaster = 0x08,
    }

    /// <summary>
    /// Tags of the redundancy services. The channel is the low byte of a tag ID.
    /// </summary>
    internal enum APChannelIDs
    {
        SessionId = 0x01,
        RedundancySettingsIPAdressPlc1FirstLink = 0x10,
        RedundancySettingsIPAdressPlc2FirstLink = 0x11,
        RedundancySettingsPortFirstLink = 0x12,
        RedundancySettingsSecondLink = 0x13,
        RedundancySettingsIPAdressPlc1SecondLink = 0x14,
        RedundancySettingsIPAdressPlc2SecondLink = 0x15,
        RedundancySettingsPortSecondLink = 0x16,
        RedundancySettingsMacAddress = 0x17,
        RedundancySettingsWaitTimeOfStandby = 0x18,
        RedundancySettingsLockoutTimeout = 0x19,
        RedundancySettingsBootapplication = 0x1A,
        RedundancySettingsRedundancyTaskName = 0x1B,
        RedundancySettingsSynchronizedService = 0x1C,
        RedundancySettingsMasterSlave = 0x1D,
        RedundancySettingsEthercatNIC = 0x1E,
        RedundancySettingsComplex = 0x1F,
        RedundancyState = 0x20,
        ChannelRedOk = 0x21,
        ChannelRedStandby = 0x22,
        ServiceResponseNak = 0xFF,
    }

    /// <summary>
    /// Reasons that a negative service response gives.
    /// </summary>
    internal enum APErrorCodes : ushort
    {
        ServiceNotSupportedVendor = 0x0001,
        ServiceNotSupportedGroupId = 0x0002,
    }

    /// <summary>
    /// Tag of the vendor-specific part of a service response.
    /// </summary>
    internal enum ZallanexOptions : long
    {
        VendorId = 0x0081,
    }

    /// <summary>
    /// Tags that RedundancyConnectionSettingsProvider writes into and reads from its complex tag.
    /// </summary>
    internal enum Tag : ushort
    {
        IpAdrPlc1FirstLink = 0x01,
        IpAdrPlc2FirstLink = 0x02,
        PortFirstLink = 0x03,
        SecondLinkAcive = 0x04,
        IpAdrPlc1SecondLink = 0x05,
        IpAdrPlc2SecondLink = 0x06,
        PortSecondLink = 0x07,
        MACAddress = 0x08,
        CfgDLLLoaded = 0x09,
    }
}
