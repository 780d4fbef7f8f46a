/*
 * Two-way choice between AND and OR for grouping quality values.
 */
namespace Hadron.Bindings
{
    /// <summary>
    /// No explicit values, so AND is 0 and OR is 1; reordering changes them.
    /// </summary>
    public enum QualityGroupingLogic
    {
        AND,
        OR
    }
}
