/*
 * Compares two implementation objects. Initialize takes the left and right sides plus flags for
 * ignoring whitespace and comments and for opposing changes, and Calculate and the Additions,
 * Deletions and Changes counts go with it. Rows are addressed by a virtual index below
 * VirtualItemCount; each row gives a diff item, a diff state, an accept state that can be set, and
 * the items of the virtual left and right objects. The left-side id methods look up, replace and
 * remove the index kept for an item id.
 */
using System;
using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.ProjectCompare;

namespace PELTELOR.ElreVia.CFCEditor
{
    public interface ICFCDiff
    {
        void Initialize(ICFCImplementationObject leftImplObj, ICFCImplementationObject rightImplObj, bool bIgnoreWhitespace, bool bIgnoreComments, bool bOpposeChanges);
        void Calculate();
        int VirtualItemCount { get; }
        ICFCImplementationObject VirtualLeftCFCImplementationObject { get; }
        ICFCImplementationObject VirtualRightCFCImplementationObject { get; }
        IDiffItem GetDiffItem(int nVirtualElement);
        DiffState GetDiffState(int nVirtualElement);
        AcceptState GetAcceptState(int nVirtualElement);
        void SetAcceptState(int nVirtualElement, AcceptState acceptState, ICFCImplementationObject impl);
        ICFCItem GetVirtualLeftItem(int nVirtualElement);
        ICFCItem GetVirtualRightItem(int nVirtualElement);
        int GetLeftDiffIndex(long nItemId);
        void ReplaceLeftDiffId(long nOldId, long nNewId, int nIndex);
        void RemoveLeftDiffId(long nItemId);
        void ReplaceImplementationObject(ICFCImplementationObject impl, bool bLeft);
        bool ExecutionOrderChanged(ICFCElement leftElement, ICFCElement rightElement);
        bool OnlyExecutionOrderChanged(IDiffItem diffItem);
        bool StartOfFeedbackChanged(IDiffItem diffItem);
        int Additions { get; }
        int Deletions { get; }
        int Changes { get; }

        IDiffItem GetDiffItem(ICFCItem item);
    }
}
