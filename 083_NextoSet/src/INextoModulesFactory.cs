/*
 * Creates module lookups from a finder, keeping the tag type when the finder is generic.
 */
namespace NextoSet
{
    public interface INextoModulesFactory
    {
        INextoModules Create(INextoFinder nextoFinder);

        INextoModules<TNextoTag> Create<TNextoTag>(INextoFinder<TNextoTag> nextoFinder)
            where TNextoTag : INextoTag;
    }
}
