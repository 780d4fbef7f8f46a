/*
 * Contract exporting SCD content for a given client stub, returning nothing.
 */
namespace MMS.Client.SCD
{
    using PELTELOR.ElreVia.Core.Objects;

    public interface IExportSCDService
    {
        void Export(IMetaObjectStub mmsClientStub);
    }
}
