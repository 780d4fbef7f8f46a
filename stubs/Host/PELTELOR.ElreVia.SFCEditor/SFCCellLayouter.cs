// Stands in for the SFC graphical editor's SFCCellLayouter (the editor and its renderer are not in the repository): it stacks one cell of a fixed size per element, top down.
using System;
using System.Drawing;
using PELTELOR.ElreVia.OnlineUI;
using PELTELOR.ElreVia.SFCObject;

namespace PELTELOR.ElreVia.SFCEditor
{
	public class SFCCellLayouter
	{
		public const int CELL_WIDTH = 80;

		public const int CELL_HEIGHT = 20;

		protected SFCGfxAdapter _adapter;

		private int _nTop;

		private int _nMinBottom;

		private HeightInfo _heightInformation;

		public SFCCellLayouter(int nProjectHandle, Guid objGuid, SFCGfxAdapter adapter, OnlineState onlineState, bool bToplevel, bool bCalcActiveTransOnly, bool bReadOnly)
		{
			_adapter = adapter;
		}

		/// <summary>
		/// The place of the element laid out last; set, the next element follows below it.
		/// </summary>
		protected HeightInfo HeightInformation
		{
			get { return _heightInformation; }
			set
			{
				_heightInformation = value;
				_nTop = Math.Max(_nTop, value.Rectangle.Bottom);
			}
		}

		/// <summary>
		/// The next element is moved down until its bottom reaches nY.
		/// </summary>
		protected void LowestPoint(int nY)
		{
			_nMinBottom = nY;
		}

		protected void VisitSegment(ISFCSegment sfcsegment)
		{
			for (int i = 0; i < sfcsegment.ElementCount; i++)
				sfcsegment.GetElement(i).Accept((ISFCElementVisitor)this);
		}

		protected void VisitStep(ISFCStep sfcstep)
		{
			AddCell(sfcstep);
			for (int i = 0; i < sfcstep.ActionCount; i++)
				sfcstep.GetActionAssociation(i).Accept((ISFCElementVisitor)this);
		}

		protected void VisitTransition(ISFCTransition sfctrans)
		{
			AddCell(sfctrans);
		}

		protected void VisitJump(ISFCJump sfcjump)
		{
			AddCell(sfcjump);
		}

		protected void VisitMacro(ISFCMacro sfcmacro)
		{
			AddCell(sfcmacro);
		}

		protected void VisitActionAssociation(ISFCActionAssociation sfcaa)
		{
			AddCell(sfcaa);
		}

		protected void VisitBranch(ISFCBranch sfcbranch)
		{
			AddCell(sfcbranch);
			for (int i = 0; i < sfcbranch.SegmentCount; i++)
				sfcbranch.GetSegment(i).Accept((ISFCElementVisitor)this);
		}

		private void AddCell(ISFCElement element)
		{
			Rectangle bounds = new Rectangle(0, Math.Max(_nTop, _nMinBottom - CELL_HEIGHT), CELL_WIDTH, CELL_HEIGHT);
			SFCCell cell = new SFCCell { Tag = element.Id, Bounds = bounds, Size = bounds.Size, BoundingBoxWithSubelements = bounds, LineX = CELL_WIDTH / 2, LineY = bounds.Top, LineHeight = CELL_HEIGHT };
			_adapter.AddCell(cell);
			_nMinBottom = 0;
			HeightInformation = new HeightInfo(bounds, bounds.Location);
		}
	}
}
