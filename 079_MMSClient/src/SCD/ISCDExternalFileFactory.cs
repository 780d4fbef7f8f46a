/*
 * Contract creating an external file object for a client stub from an SCD path.
 */
namespace MMS.Client.SCD
{
    using PELTELOR.ElreVia.Core.Objects;

    public interface ISCDExternalFileFactory
    {
        void Create(IMetaObjectStub mmsClientStub, string scdFilePath);
    }
}
