/*
 * Contract fetching a cached SCL node for a stub, refreshing its information, and clearing the
 * cache.
 */
namespace MMS.Client.SCLs
{
    using PELTELOR.ElreVia.Core.Objects;

    public interface ISCLProvider
    {
        ISCLNode GetSclNodeCacheFrom(IMetaObjectStub referenceStub);

        void ClearSclCache();

        void UpdateSclInformationFrom(IMetaObjectStub referenceStub);
    }
}
