/*
 * Predicate delegate over a library display name, used for library matching.
 */
namespace DeviceService
{
    public delegate bool MatchLibraryCriteria(string displayName);
}
