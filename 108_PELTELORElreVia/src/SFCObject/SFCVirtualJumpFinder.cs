using PELTELOR.ElreVia;

namespace PELTELOR.ElreVia.SFCObject
{
	/// <summary>
	/// should determine whether the last available element in a segment is a jump 
	/// or if this is only virtual because there is a branch embedded 
	/// where all inner segments end up in a jump
	/// </summary>
	/// <remarks>
	/// This adds compatibility measures for the 3.2.1.1 runtime.
	/// </remarks>
	internal class SFCVirtualJumpFinder : ISFCElementVisitor
	{
		
		public void VisitSegment(ISFCSegment sfcsegment) 
		{
			if (sfcsegment.Count>0) 
			{
				// Only the last element decides the result; earlier elements are never visited.
				sfcsegment.Get(sfcsegment.Count-1).Accept(this);
			} 
			else
			{
				_bJump = false;
			}
		}
		public void VisitTransition(ISFCTransition sfctrans) 
		{
			_bJump = false;
		}
		public void VisitStep(ISFCStep sfcstep) 
		{
			_bJump = false;
		}
		public void VisitBranch(ISFCBranch sfcbranch) 
		{
			// if any segment of this branch yields a negative result, false will be delivered 
			for (int i=0;i<sfcbranch.SegmentCount;i++) 
			{
				((ISFCElement)sfcbranch.GetSegment(i)).Accept(this);
			}
		}
		/// <summary>
		/// A jump leaves the result unchanged, so it stays true unless another segment has cleared
		/// it.
		/// </summary>
		public void VisitJump(ISFCJump sfcjump) 
		{
			// nothing here
		}
		public void VisitMacro(ISFCMacro sfcmacro) 
		{
			_bJump = false;
		}
		public void VisitActionAssociation(ISFCActionAssociation sfcaa) 
		{
			_bJump = false;
		}

		public bool IsJump 
		{
			get 
			{
				return _bJump;
			}
		}

		private bool _bJump = true;
		public SFCVirtualJumpFinder()
		{
		}
	}
}
