/*
 * Contract running an SCL import for an IED device stub.
 */
namespace MMS.Client.SCLs
{
    using PELTELOR.ElreVia.Core.Objects;

    public interface IImportSCLService
    {
        void Import(IMetaObjectStub iedDeviceStub);
    }
}
