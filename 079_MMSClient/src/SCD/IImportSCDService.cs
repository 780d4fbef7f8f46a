/*
 * Contract running an SCD import for a client device stub, returning nothing.
 */
namespace MMS.Client.SCD
{
    using PELTELOR.ElreVia.Core.Objects;

    public interface IImportSCDService
    {
        void Import(IMetaObjectStub mmsClientDeviceStub);
    }
}
