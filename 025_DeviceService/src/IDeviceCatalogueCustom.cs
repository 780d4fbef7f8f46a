/*
 * Declares a single boolean check applied to a meta object stub.
 */
using PELTELOR.ElreVia.Core.Objects;

namespace DeviceService
{
    public interface IDeviceCatalogueCustom
    {
		bool IsRelationshipForParent(IMetaObjectStub stub);
    }
}
