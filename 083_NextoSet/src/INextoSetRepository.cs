/*
 * Returns the device set selected by a given tag type.
 */
namespace NextoSet
{
    public interface INextoSetRepository
    {
        INextoSet GetNextoSet<TTag>()
            where TTag : INextoTag;
    }
}
