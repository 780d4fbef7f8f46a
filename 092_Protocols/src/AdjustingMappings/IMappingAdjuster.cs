/*
 * Builds the mapping adjust arguments for a given object stub.
 */
using PELTELOR.ElreVia.Core.Objects;

namespace Protocols.AdjustingMappings
{
    public interface IMappingAdjuster
    {
        IMappingAdjustArgs CreatesMappingAdjustArguments(IMetaObjectStub stub);
    }
}
