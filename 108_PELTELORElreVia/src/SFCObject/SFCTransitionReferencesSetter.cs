/*
 * Walks an SFC element tree and links each transition to the transition with the same Id in
 * another object, supplied as a map from Id to item. The walk follows the same path as
 * SFCTransitionReferencesRemover, descending into branch segments, segment elements, action
 * associations and macro segments.
 */
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.SFCObject
{
    /// <summary>
    /// Updates the references to the transitions from the source to the new description
    /// </summary>
    internal class SFCTransitionReferencesSetter : ISFCElementVisitor
    {
        private LDictionary<long, ISFCItem> _idToItemOfOtherObject;

        public SFCTransitionReferencesSetter(LDictionary<long, ISFCItem> idToItemOfOtherObject)
        {
            _idToItemOfOtherObject = idToItemOfOtherObject;
        }

        public void VisitBranch(ISFCBranch sfcbranch)
        {
            for (int i = 0; i < sfcbranch.SegmentCount; i++)
            {
                sfcbranch.GetSegment(i).Accept(this);
            }
        }

        /// <summary>
        /// When the Id is missing, or maps to something other than a transition, otherTrans is
        /// null; Debug.Assert only reports this in debug builds, and otherwise the spare reference
        /// is simply set to null.
        /// </summary>
        public void VisitTransition(ISFCTransition sfctrans)
        {
            ISFCItem item;
            _idToItemOfOtherObject.TryGetValue(sfctrans.Id, out item);
            ISFCTransition otherTrans = item as ISFCTransition;
            System.Diagnostics.Debug.Assert(otherTrans != null);
            ((SFCTransition)sfctrans).SetSpareTransition(otherTrans);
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
