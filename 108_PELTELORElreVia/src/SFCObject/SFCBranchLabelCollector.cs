/*
 * Walks a branch's segments in order and records, for each segment, the identifier of the first
 * step or jump it reaches, so the list follows declaration order. The _bParallel flag links the
 * two visits: VisitBranch raises it before each segment, and a step, a jump or the end of a nested
 * branch lowers it, which makes the segment loop stop.
 */
using System.Collections;						// IEnumerator

using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.SFCObject
{
    /// <summary>
    /// Collects from a parallel branch (divergence) all labels in the order of declaration.
    /// </summary>
    internal class SFCBranchLabelCollector : ISFCElementVisitor
    {
        private bool _bParallel;
        private LList<string> _labels = new LList<string>();

        public SFCBranchLabelCollector()
        {
        }

        public IList Labels
        {
            get { return _labels; }
        }

        public void VisitBranch(ISFCBranch sfcbranch)
        {
            for (int i = 0; i < sfcbranch.SegmentCount; i++)
            {
                _bParallel = true;
                sfcbranch.GetSegment(i).Accept(this);
            }
            _bParallel = false;
        }

        public void VisitTransition(ISFCTransition sfctrans)
        {
        }

        /// <summary>
        /// Only collect first element after parallel branch elements
        /// </summary>
        public void VisitSegment(ISFCSegment sfcsegment)
        {
            for (int i = 0; i < sfcsegment.ElementCount; i++)
            {
                sfcsegment.GetElement(i).Accept(this);
                if (!_bParallel)
                {
                    // Example: a segment holding transition T, step A, transition U and step B
                    // visits T without effect, records A, then stops, so B is never added.
                    break;
                }
            }

        }

        public void VisitStep(ISFCStep sfcstep)
        {
            _labels.Add(Common.GetIdentifier(sfcstep.Name));
            _bParallel = false;
        }

        public void VisitActionAssociation(ISFCActionAssociation sfcaa)
        {

        }

        public void VisitJump(ISFCJump sfcjump)
        {
            _labels.Add(Common.GetIdentifier(sfcjump.Name));
            _bParallel = false;
        }

        public void VisitMacro(ISFCMacro sfcmacro)
        {
            sfcmacro.GetSegment().Accept(this);
        }

    }
}
