/*
 * Bundles a tag with the match criteria, accesses and service that define a device set.
 */
using PELTELOR.ElreVia.Core.Objects;

namespace NextoSet
{
    public interface INextoSetDefinition
    {
        INextoTag Tag { get; }

        INextoSetMatchCriteria Criteria { get; }

        INextoSetAccesses Accesses { get; }

        INextoSetService Service { get; }
    }
}
