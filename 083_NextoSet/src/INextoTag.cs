/*
 * Identifies a device set by a tag that exposes a single name.
 */
namespace NextoSet
{
    public interface INextoTag
    {
        string Name { get; }
    }
}
