/*
 * Creates an IMappingAdjuster, chosen from a reference object stub.
 */
using PELTELOR.ElreVia.Core.Objects;

namespace Protocols.AdjustingMappings
{
    public interface IMappingAdjusterFactory
    {
        IMappingAdjuster CreateFromReference(IMetaObjectStub referenceStub);
    }
}
