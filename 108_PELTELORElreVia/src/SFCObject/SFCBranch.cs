using System;
using System.Diagnostics.CodeAnalysis;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.CommonUtility.GenericValue;
using PELTELOR.ElreVia.Utilities;
using System.Diagnostics;

namespace PELTELOR.ElreVia.SFCObject
{
	/// <summary>
	/// Represents a SFC branch object
	/// </summary>
	[Core.Components.TypeGuid("{E221B778-BB8F-44ba-8A6A-F796287D4E62}")]
	[StorageVersion("3.3.0.0")]
	[DebuggerDisplay("Branch = {Name.Value.Value}, Parallel = {Parallel}, Segments = {Count}, Id = {_id}")]
	public class SFCBranch : SFCContainer, ISFCBranch
	{
		#region Properties

		/// <summary>
		/// Gets/sets whether this is an AND division
		/// </summary>
		/// <exception cref="InvalidOperationException">The parallel value is not a Generic IBoolValue</exception>
		public bool	Parallel
		{
			get
			{
				// A branch without a BOOL Parallel attribute throws instead of being treated as an
				// alternative branch.
				IBoolValue boolValue = GetMandatoryAttribute(SFCAttributeFactory.GUID_ATTRIBUTE_PARALLEL).Value
					as IBoolValue;

				if (null == boolValue)
				{
					throw new InvalidOperationException("Attribute Parallel is not of type BOOL");
				}

				return boolValue.TypedValue;
			}
			set
			{
				IBoolValue	boolValue	= GetMandatoryAttribute(SFCAttributeFactory.GUID_ATTRIBUTE_PARALLEL).Value as IBoolValue;

				if (null == boolValue)
				{
					throw new InvalidOperationException("Attribute Parallel is not of type BOOL");
				}

				boolValue.TypedValue	= value;
			}
		}

		#endregion

		#region ISFCBranch Members

		/// <summary>
		/// Gets the segment specified by the index
		/// </summary>
		/// <param name="idx">Zero-based index</param>
		/// <returns>Segment or null</returns>
		public ISFCSegment	GetSegment(int idx)
		{
			// Returns null when the child at the index is not a segment.
			return Get(idx) as ISFCSegment;
		}

		/// <summary>
		/// Inserts a segment at the specified index
		/// </summary>
		/// <param name="idx">insert position</param>
		/// <param name="segment">the segment to insert</param>
		public void	InsertSegment(int idx, ISFCSegment segment)
		{
			Insert(idx, segment);
		}

		/// <summary>
		/// Appends a segment at the end
		/// </summary>
		/// <param name="segment">the segment to insert</param>
		public void	AppendSegment(ISFCSegment segment)
		{
			Append(segment);
		}

		/// <summary>
		/// Remove the segment specified by the index
		/// </summary>
		/// <param name="idx">Zero-based index</param>
		public void	RemoveSegment(int idx)
		{
			Remove(idx);
		}

		/// <summary>
		/// Gets the number of contained segments
		/// </summary>
		public int	SegmentCount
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
		/// <param name="sfcvisitor">visitor</param>
		public override void	Accept(ISFCElementVisitor sfcvisitor)
		{
			sfcvisitor.VisitBranch(this);
		}

		#endregion
	}
}
