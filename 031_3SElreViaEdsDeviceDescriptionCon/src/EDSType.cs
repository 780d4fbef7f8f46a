namespace PELTELOR.ElreVia.EdsDeviceDescriptionConverter
{
    /// <summary>
    /// The CIP network an EDS describes a device for.
    /// </summary>
    public enum EDSType
    {
        DEVICENET,
        ETHERNETIP,
    }
}
