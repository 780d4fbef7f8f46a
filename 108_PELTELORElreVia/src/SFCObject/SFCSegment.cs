using System;
using System.Diagnostics.CodeAnalysis;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using System.Diagnostics;

namespace PELTELOR.ElreVia.SFCObject
{
	/// <summary>
	/// Segment represents a sequence of elements
	/// </summary>
	[Core.Components.TypeGuid("{F1DB7F6F-4774-46a6-AD9B-A94414F875FC}")]
	[StorageVersion("3.3.0.0")]
	public class SFCSegment : SFCContainer, ISFCSegment
	{
		#region ISFCSegment Members

		/// <summary>
		/// Gets the element specified by the index
		/// </summary>
		/// <param name="idx">Zero-based index</param>
		/// <returns>Element or null</returns>
		public ISFCSegmentElement	GetElement(int idx)
		{
			return Get(idx) as ISFCSegmentElement;
		}

		/// <summary>
		/// Inserts an element at the specified index
		/// </summary>
		/// <param name="idx">insert position</param>
		/// <param name="elem">the element to insert</param>
		public void	InsertElement(int idx, ISFCSegmentElement elem)
		{
			Insert(idx, elem);
		}

		/// <summary>
		/// Appends an element at the end
		/// </summary>
		/// <param name="elem">the element to insert</param>
		public void	AppendElement(ISFCSegmentElement elem)
		{
			Append(elem);
		}

		/// <summary>
		/// Remove the element specified by the index
		/// </summary>
		/// <param name="idx">Zero-based index</param>
		public void	RemoveElement(int idx)
		{
			Remove(idx);
		}

		/// <summary>
		/// Gets the number of contained elements
		/// </summary>
		public int	ElementCount
		{
			get
			{
				return Count;
			}
		}

		#endregion

		#region ISFCElement Members

		/// <summary>
		/// Accepts a visitor
		/// </summary>
		/// <param name="sfcvisitor">the visitor</param>
		public override void	Accept(ISFCElementVisitor sfcvisitor)
		{
			sfcvisitor.VisitSegment(this);
		}

		#endregion

		#region ISFCItem overrides

		private void	CheckConsistency()
		{
			// Runs after load and clone, where the children may still carry the parent id of the
			// source; each child is forced back to this segment's id.
			for(int i = 0; i < ElementCount; ++i )
			{
				ISFCSegmentElement	el	= GetElement(i);

				// Assumes every child is a segment element; a child that is not one makes
				// GetElement return null and this line throw.
				if( el.IdParent != this.Id )
				{
					// The break and message appear only with a debugger attached; the repair below
					// runs in every case.
					if( System.Diagnostics.Debugger.IsAttached )
					{
						System.Diagnostics.Debugger.Break();
					
						string st = System.String.Format( "Inconsistency detected!\r\n\r\nThe SFC segment element with Id {0} has wrong IdParent value of {1}.\r\nExpect value is {2}", 
																					el.Id, el.IdParent, Id );
					
						APEnvironment.MessageService.Error(st, "InconsistencyWrongIdParent");
					}
					
					// Only SFCItem children can be repaired, because IdParent is set through that
					// class.
					if( el as SFCItem != null )
						(el as SFCItem).IdParent = Id;
					
				}
			}
		}

		/// <summary>
		/// Called after an object has been read from storage
		/// </summary>
		public override void	AfterDeserialize()
		{
			// The base hook runs first so the children are present before their parent ids are
			// checked.
			base.AfterDeserialize();
			
			CheckConsistency();
		}

		/// <summary>
		/// Called by the Clone() method after the object has been cloned
		/// </summary>
		public override void	AfterClone()
		{
			base.AfterClone ();
			
			CheckConsistency();
		}
		#endregion
	}
}
