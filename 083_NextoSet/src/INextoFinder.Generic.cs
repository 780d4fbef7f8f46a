namespace NextoSet
{
    /// <summary>
    /// A finder bound to the device set of one tag type, so the container can hand out one finder
    /// for each family.
    /// </summary>
    public interface INextoFinder<TNextoTag> : INextoFinder
        where TNextoTag : INextoTag
    {
    }
}
