namespace MMS.Client.SCD
{
    using _3S.ElreVia.Core.Objects;

    /// <summary>
    /// Writes the client's configuration out as an SCD file.
    /// </summary>
    public interface IExportSCDService
    {
        void Export(IMetaObjectStub mmsClientStub);
    }
}
