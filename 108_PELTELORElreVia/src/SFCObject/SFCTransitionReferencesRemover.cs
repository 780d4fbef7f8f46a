/*
 * Walks an SFC element tree, through branch segments, segment elements, step action associations
 * and macro segments, and clears the spare transition of every transition it meets. It undoes what
 * SFCTransitionReferencesSetter sets.
 */
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.SFCObject
{
    /// <summary>
    /// Removes the references from the transitions to their spare transitions
    /// </summary>
    internal class SFCTransitionReferencesRemover : ISFCElementVisitor
    {
        public SFCTransitionReferencesRemover()
        {
        }

        public void VisitBranch(ISFCBranch sfcbranch)
        {
            for (int i = 0; i < sfcbranch.SegmentCount; i++)
            {
                sfcbranch.GetSegment(i).Accept(this);
            }
        }

        /// <summary>
        /// Each transition is cast to SFCTransition, so any other ISFCTransition implementation
        /// throws InvalidCastException here.
        /// </summary>
        public void VisitTransition(ISFCTransition sfctrans)
        {
            ((SFCTransition)sfctrans).SetSpareTransition(null);
        }

        public void VisitSegment(ISFCSegment sfcsegment)
        {
            for (int i = 0; i < sfcsegment.ElementCount; i++)
            {
                sfcsegment.GetElement(i).Accept(this);
            }
        }

        public void VisitStep(ISFCStep sfcstep)
        {
            for (int i = 0; i < sfcstep.ActionCount; i++)
            {
                sfcstep.GetActionAssociation(i).Accept(this);
            }
        }

        public void VisitActionAssociation(ISFCActionAssociation sfcaa)
        {

        }        

        public void VisitJump(ISFCJump sfcjump)
        {

        }

        public void VisitMacro(ISFCMacro sfcmacro)
        {
            sfcmacro.GetSegment().Accept(this);
        }
    }
}
