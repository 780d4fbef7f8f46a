/*
 * Tells the segments control to set gap nodes for the entry at an index.
 */
namespace PELTELOR.ElreVia.CodeSpy.DetailViews.CompiledApplicationSet
{
    internal interface ISegmentsControlListener
    {
        void SetGapNodes(int iIndex);
    }
}
