/*
 * Contract applying a new SCD file path to an IED device stub.
 */
namespace MMS.Client
{
    using PELTELOR.ElreVia.Core.Objects;

    public interface IUpdateConfiguration
    {
        void Execute(IMetaObjectStub iedDeviceStub, string newScdFilePath);
    }
}
