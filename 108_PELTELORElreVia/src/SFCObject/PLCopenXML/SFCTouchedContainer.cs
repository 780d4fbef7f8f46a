/*
 * These types track how imported SFC elements link up through PLCopenXML local ids. A touch maps
 * the Head and Tail directions to local ids, and each subclass limits which directions may be set.
 * A container pairs a model item with its outer touch. Segments and branches carry both ends, and
 * a branch also keeps inner head and tail touches for its lines. Action blocks carry no item or
 * touch; they hold their own id, the referenced step id and their action associations.
 */
using PELTELOR.ElreVia.Utilities;
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.SFCObject.PLCopenXML
{
	internal enum TouchDirection
	{
		Head = 0,
		Tail = 1,
	}

	internal interface ISFCTouchedContainer
	{
		ISFCItem SFCItem { get; }
		ITouch Touch { get; }
	}

	internal interface ITouch
	{
		/// <summary>
		/// Holds at most one id per direction.
		/// </summary>
		LDictionary<TouchDirection, ulong> Touches { get; }
		void Set(TouchDirection touchDirection, ulong id);
		void Remove(TouchDirection touchDirection);
	}

	internal abstract class AbstractTouch : ITouch
	{
		public LDictionary<TouchDirection, ulong> Touches
		{
			get
			{
				return _touches;
			}
		}
		/// <summary>
		/// Each subclass decides which directions it accepts and silently ignores the rest.
		/// </summary>
		public abstract void Set(TouchDirection touchDirection, ulong id);
		public void Remove(TouchDirection touchDirection)
		{
			_touches.Remove(touchDirection);
		}
		protected LDictionary<TouchDirection, ulong> _touches = new LDictionary<TouchDirection, ulong>();
		protected AbstractTouch() { }
	}

	internal class SegmentTouch : AbstractTouch
	{
		public SegmentTouch(ulong idTouchDirHead, ulong idTouchDirTail)
		{
			_touches[TouchDirection.Head] = idTouchDirHead;
			_touches[TouchDirection.Tail] = idTouchDirTail;
		}
		public SegmentTouch() { }

		/// <summary>
		/// Segments accept both ends; any other direction value is ignored.
		/// </summary>
		public override void Set(TouchDirection touchDirection, ulong id)
		{
			if (touchDirection == TouchDirection.Head || touchDirection == TouchDirection.Tail)
				_touches[touchDirection] = id;
		}
	}

	internal class HeadTouch : AbstractTouch
	{
		public HeadTouch() { }
		public HeadTouch(ulong idTouchDirHead)
		{
			_touches[TouchDirection.Head] = idTouchDirHead;
		}

		/// <summary>
		/// A head touch keeps only Head, so setting Tail has no effect.
		/// </summary>
		public override void Set(TouchDirection touchDirection, ulong id)
		{
			if (touchDirection == TouchDirection.Head)
				_touches[touchDirection] = id;
		}
	}

	internal class TailTouch : AbstractTouch
	{
		public TailTouch() { }
		public TailTouch(ulong idTouchDirTail)
		{
			_touches[TouchDirection.Tail] = idTouchDirTail;
		}

		/// <summary>
		/// A tail touch keeps only Tail, so setting Head has no effect.
		/// </summary>
		public override void Set(TouchDirection touchDirection, ulong id)
		{
			if (touchDirection == TouchDirection.Tail)
				_touches[touchDirection] = id;
		}
	}

	/// <summary>
	/// Links a step's action associations to the step by id. Because SFCItem and Touch are null,
	/// code that follows touches must check the container type first.
	/// </summary>
	internal class SFCTouchedActionBlock : ISFCTouchedContainer
	{
		private ulong _ulId;
		private ulong _ulRefId;

		private IList<ISFCActionAssociation> _aaList = new LList<ISFCActionAssociation>();
		public SFCTouchedActionBlock(ulong Id, ulong RefId)
		{
			_ulId = Id;
			_ulRefId = RefId;
		}

		public void Add(ISFCActionAssociation aa)
		{
			_aaList.Add(aa);
		}

		public ulong LocalId { get { return _ulId; } }
		public ulong RefId { get { return _ulRefId; } }
		public IList<ISFCActionAssociation> Actions { get { return _aaList; } }

		public ISFCItem SFCItem { get { return null; } }
		public ITouch Touch { get { return null; } }
	}

	internal class SFCTouchedSegment : ISFCTouchedContainer
	{
		private SegmentTouch _touch;
		private ISFCSegment _sfcSegment;
		public SFCTouchedSegment(ISFCSegment sfcSegment, SegmentTouch touch)
		{
			_sfcSegment = sfcSegment;
			_touch = touch;
		}

		public ISFCItem SFCItem { get { return _sfcSegment; } }
		public ITouch Touch { get { return _touch; } }
	}

	internal class SFCTouchedBranch : ISFCTouchedContainer
	{
		private SegmentTouch _segmentTouch;
		private ISFCBranch _sfcBranch;
		/// <summary>
		/// One head touch per branch line, each holding the id of that line's last element.
		/// </summary>
		private LList<HeadTouch> _innerHeads = new LList<HeadTouch>();
		private TailTouch _innerTail = new TailTouch();

		public SFCTouchedBranch(ISFCBranch sfcBranch, SegmentTouch segmentTouch)
		{
			_sfcBranch = sfcBranch;
			_segmentTouch = segmentTouch;
		}

		public void AddInnerHead(HeadTouch headTouch)
		{
			if (!_innerHeads.Contains(headTouch))
				_innerHeads.Add(headTouch);
		}

		public IList<HeadTouch> InnerHeads { get { return _innerHeads; } }
		/// <summary>
		/// Starts as an empty TailTouch until the divergence id is assigned.
		/// </summary>
		public TailTouch InnerTail { get { return _innerTail; } set { _innerTail = value; } }

		#region ISFCTouchedContainer Members

		public ISFCItem SFCItem { get { return _sfcBranch; } }
		public ITouch Touch { get { return _segmentTouch; } }

		#endregion
	}

}
