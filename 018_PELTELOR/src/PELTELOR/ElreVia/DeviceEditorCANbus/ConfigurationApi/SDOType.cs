namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
    /// <summary>
    /// Where an SDO of a device's configuration comes from, or what is done with it.
    /// </summary>
    public enum SDOType
    {
        UNDEFINED,
        CreateAllSDO,
        ImplicitSDO,
        SendBeforeConfig,
        UserDefinedSDO,
        SDODSP301,
        SDOEDS,
        SDOUpload,
        SDOWrite,
        Automatic,
        Comment,
        DeviceParameter,
        DownloadWithoutCompare,
        SDOCreateAll = CreateAllSDO,
        IMPLICIT = ImplicitSDO
    }
}
