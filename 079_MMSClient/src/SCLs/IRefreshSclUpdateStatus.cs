/*
 * Contract refreshing the SCL update status kept for an IED stub.
 */
namespace MMS.Client.SCLs
{
    using PELTELOR.ElreVia.Core.Objects;

    public interface IRefreshSclUpdateStatus
    {
        void Execute(IMetaObjectStub iedStub);
    }
}
