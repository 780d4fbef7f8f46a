namespace MMS.Client.SCLs
{
    using _3S.ElreVia.Core.Objects;

    /// <summary>
    /// Imports an SCL file into the IED device.
    /// </summary>
    public interface IImportSCLService
    {
        void Import(IMetaObjectStub iedDeviceStub);
    }
}
