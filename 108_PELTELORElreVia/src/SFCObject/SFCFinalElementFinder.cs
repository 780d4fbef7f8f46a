/*
 * Finds the last element of a sequence: visiting a segment hands its final element to a fresh
 * finder and copies that finder's result, so a macro at the end is followed into its own segment.
 * A macro whose segment yields nothing, such as an empty one, is itself the result, and an empty
 * segment gives null.
 */
namespace PELTELOR.ElreVia.SFCObject
{
	/// <summary>
	/// Finds the final element of a sequence.
	/// </summary>
	internal class SFCFinalElementFinder : ISFCElementVisitor
	{
		private ISFCElement _element;

		public SFCFinalElementFinder()
		{
		}

        private void Process(ISFCElement element)
        {
            _element = element;
        }

        public ISFCElement LastElement
        {
            get {return _element;}
        }

        public void VisitBranch(ISFCBranch sfcbranch)
        {
            Process(sfcbranch);
        }

        public void VisitTransition(ISFCTransition sfctrans)
        {
            Process(sfctrans);
        }

        public void VisitSegment(ISFCSegment sfcsegment)
        {
            SFCFinalElementFinder finalElementFinder = new SFCFinalElementFinder();
            if (sfcsegment.Count > 0)
            {
                sfcsegment.GetElement(sfcsegment.Count - 1).Accept(finalElementFinder);
            }

            _element = finalElementFinder.LastElement;
        }

        public void VisitStep(ISFCStep sfcstep)
        {
            Process(sfcstep);
        }

        public void VisitActionAssociation(ISFCActionAssociation sfcaa)
        {

        }

        public void VisitJump(ISFCJump sfcjump)
        {
            Process(sfcjump);
        }

        public void VisitMacro(ISFCMacro sfcmacro)
        {
            // Example: a segment ending in macro M whose segment holds step A and transition B
            // gives B; if M's segment is empty, the result is M.
            _element = null;

            sfcmacro.GetSegment().Accept(this);

            if (_element == null)
            {
                Process(sfcmacro);
            }
        }
	}
}
