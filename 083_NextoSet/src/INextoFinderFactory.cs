/*
 * Creates finders, either for a tag type or for an INextoSet.
 */
namespace NextoSet
{
    public interface INextoFinderFactory
    {
        INextoFinder<TNextoTag> Create<TNextoTag>()
            where TNextoTag : INextoTag;

        INextoFinder Create(INextoSet nextoSet);
    }
}
