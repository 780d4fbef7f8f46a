namespace NextoSet
{
    /// <summary>
    /// Modules of the device set of one tag type.
    /// </summary>
    public interface INextoModules<TNextoTag> : INextoModules
        where TNextoTag : INextoTag
    {
    }
}
