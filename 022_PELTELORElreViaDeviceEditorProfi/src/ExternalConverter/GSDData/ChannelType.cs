namespace PELTELOR.ElreVia.DeviceEditorProfibus.ExternalConverter.GSDData
{
    /// <summary>
    /// The unit of a module's I/O channel as its configuration identifier gives it; channels of a
    /// fail-safe module are safety channels.
    /// </summary>
    public enum ChannelType
    {
        Byte,
        Word,
        Safety,
    }
}
