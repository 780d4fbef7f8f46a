namespace MMS.Client
{
    using _3S.ElreVia.Core.Objects;

    /// <summary>
    /// Applies a new SCD file to an existing IED device's configuration.
    /// </summary>
    public interface IUpdateConfiguration
    {
        void Execute(IMetaObjectStub iedDeviceStub, string newScdFilePath);
    }
}
