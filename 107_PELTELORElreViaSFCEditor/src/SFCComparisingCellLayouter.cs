/*
 * Lays out SFC elements for a side-by-side comparison in two passes over the base cell layouter. A
 * first-pass instance, built with no height table, stores each visited element's HeightInformation
 * under the index that the SFCDiff returns for that element. A second-pass instance receives that
 * table through its constructor. Before each element is laid out, it passes the stored rectangle's
 * bottom to LowestPoint. After layout, it marks the element's cell by diff and accept state, or
 * swaps in a virtual cell, and then restores the stored HeightInformation. Heights exposes the
 * table so one pass can feed the next.
 */
namespace PELTELOR.ElreVia.SFCEditor
{
	using System;
	using System.Drawing;
	using System.Diagnostics;
	using PELTELOR.ElreVia.SFCObject;
	using PELTELOR.ElreVia.OnlineUI;
	using PELTELOR.ElreVia.ProjectCompare;
	using PELTELOR.ElreVia.Utilities;
	
	class SFCComparisingCellLayouter : SFCCellLayouter, ISFCElementVisitor
	{
		/// <summary>
		/// Supplies the diff item, accept state and index for each element on the side picked by
		/// _bLeft.
		/// </summary>
		private SFCDiff _sfcDiff;
		private bool _bLeft;
		/// <summary>
		/// Maps a diff index to the height info captured in the first pass.
		/// </summary>
		private LDictionary<int, HeightInfo> _heightInfos;
		/// <summary>
		/// True only when the constructor received no height table; it switches pre- and
		/// post-processing between recording and decorating.
		/// </summary>
		private bool _bFirstPass;

		/// <summary>
		/// Initializes a new instance of the <see cref="SFCComparisingCellLayouter" /> class.
		/// </summary>
		/// <param name="nProjectHandle">The project handle.</param>
		/// <param name="objGuid">The object GUID.</param>
		/// <param name="adapter">The adapter.</param>
		/// <param name="onlineState">State of the online.</param>
		/// <param name="bCalcActiveTransOnly">if set to <c>true</c> [b calc active trans only].</param>
		/// <param name="bReadOnly">if set to <c>true</c> [b read only].</param>
		public SFCComparisingCellLayouter(int nProjectHandle, Guid objGuid, 
			SFCGfxAdapter adapter, OnlineState onlineState, 
			bool bToplevel, bool bCalcActiveTransOnly, bool bReadOnly, 
			SFCDiff sfcDiff, bool bLeft, LDictionary<int, HeightInfo> heightInfos)
			: base(nProjectHandle, objGuid, adapter, onlineState, bToplevel, bCalcActiveTransOnly, bReadOnly)
		{
			_sfcDiff = sfcDiff;
			_bLeft = bLeft;
			// A null table starts a first pass with an empty table. Any other table is reused as
			// is, so its entries drive the second pass.
			if (heightInfos == null)
			{
				_heightInfos = new LDictionary<int, HeightInfo>();
				_bFirstPass = true;
			}
			else
			{
				_heightInfos = heightInfos;
				_bFirstPass = false;
			}
		}

		#region helper methods

		/// <summary>
		/// Preprocesses the element.
		/// Called b4 visiting the element.
		/// </summary>
		/// <param name="sfcElement">The SFC element.</param>
		private void PreProcessElement(ISFCElement sfcElement)
		{
			// In the second pass, the diff index finds the first-pass height. Its rectangle bottom
			// becomes the lowest point the base layout starts from. If there is no entry,
			// LowestPoint is not called.
			if (!_bFirstPass)
			{
				AcceptState as_only_dummy;
				int nIndex;
				IDiffItem di = _sfcDiff.GetDiffItem(sfcElement, _bLeft, out as_only_dummy, out nIndex);
				
				Debug.Assert(_adapter.GetCell(sfcElement.Id, 0) is SFCCell);

				HeightInfo heightInfo;
				if (_heightInfos.TryGetValue(nIndex, out heightInfo))
				{
					LowestPoint(heightInfo.Rectangle.Bottom);
				}
			}
			else
			{
				// In the first pass, every element starts from a lowest point of 0.
				LowestPoint(0);
			}
		}

		/// <summary>
		/// Postprocesses the element
		/// called after visit of the element.
		/// </summary>
		/// <param name="sfcElement">The SFC element.</param>
		private void PostProcessElement(ISFCElement sfcElement)
		{
			AcceptState acceptState;
			int nIndex;
			IDiffItem di = _sfcDiff.GetDiffItem(sfcElement, _bLeft, out acceptState, out nIndex);
			DiffState diffState = di.DiffState;
			SFCCell sfcCell = _adapter.GetCell(sfcElement.Id, 0) as SFCCell;
			Debug.Assert(sfcCell != null);
			if (_heightInfos == null)
			{
				_heightInfos = new LDictionary<int, HeightInfo>();
			}

			// first pass to calculate the heights
			if (_bFirstPass)
			{
				// The height info the base layouter left after laying out this element is recorded
				// under its diff index.
				_heightInfos.Add(nIndex, HeightInformation);
			}
			else
			{
				SFCCell newCell = null;

				// Left side: Added is flagged when not accepted, or replaced by an accepted
				// virtual cell when accepted. Changed becomes a virtual cell when there is no left
				// item. Deleted becomes a virtual cell when not accepted. Accepted Changed or
				// Deleted cells are flagged Accepted.
				if (_bLeft)
				{
					switch (diffState)
					{
						case DiffState.Equal:
							break;
						case DiffState.Added:
							if (acceptState == AcceptState.Off)
							{ 
								sfcCell.Added = true;
							}
							else if (acceptState == AcceptState.On)
							{
								newCell = ReplaceCellByVirtualCell(sfcCell);
								newCell.Accepted = true;
							}
							else
							{
								// An accept state other than On or Off returns early, so the
								// stored HeightInformation is not restored for this element.
								Debug.Fail("Unexpected accept-state");
								return;
							}
							break;
						case DiffState.Changed:
							if (acceptState == AcceptState.Off)
							{
								if (di.LeftItem == null)
								{
									newCell = ReplaceCellByVirtualCell(sfcCell);
								}
								else
								{
									sfcCell.Changed = true;
								}
							}
							else if (acceptState == AcceptState.On)
							{
								sfcCell.Accepted = true;
							}
							else
							{
								Debug.Fail("Unexpected accept-state");
								return;
							}
							break;
						case DiffState.Deleted:
							if (acceptState == AcceptState.Off)
							{
								newCell = ReplaceCellByVirtualCell(sfcCell);
							}
							else if (acceptState == AcceptState.On)
							{
								sfcCell.Accepted = true;
							}
							else
							{
								Debug.Fail("Unexpected accept-state");
								return;
							}
							break;
						default:
							// Any diff state outside the four handled cases throws.
							throw new ApplicationException("Unexpected diff state for left item");

					}
				}
				else
				{
					// Right side mirrors the left side: Deleted is flagged rather than replaced,
					// and Changed without a right item becomes a virtual cell.
					switch (diffState)
					{
						case DiffState.Equal:
							break;
						case DiffState.Deleted:
							if (acceptState == AcceptState.Off)
							{ 
								sfcCell.Deleted = true;
							}
							else if (acceptState == AcceptState.On)
							{
								sfcCell.Accepted = true;
							}
							else
							{
								Debug.Fail("Unexpected accept-state");
								return;
							}
							break;
						case DiffState.Changed:
							if (acceptState == AcceptState.Off)
							{
								if (di.RightItem == null)
								{
									newCell = ReplaceCellByVirtualCell(sfcCell);
								}
								else
								{
									sfcCell.Changed = true;
								}
							}
							else if (acceptState == AcceptState.On)
							{
								sfcCell.Accepted = true;
							}
							else
							{
								Debug.Fail("Unexpected accept-state");
								return;
							}
							break;
						case DiffState.Added:
							// An Added element on the right is always replaced by a virtual cell,
							// whatever the accept state. Acceptance only sets the Accepted flag.
							newCell = ReplaceCellByVirtualCell(sfcCell);
							if (acceptState == AcceptState.Off)
							{
								// nothing to do
							}
							else if (acceptState == AcceptState.On)
							{
								newCell.Accepted = true;
							}
							else
							{
								Debug.Fail("Unexpected accept-state");
								return;
							}
							break;
						default:
							throw new ApplicationException("Unexpected diff state for right item");

					}
				}
				HeightInfo heightInfo;
				// Restoring the first-pass height info makes the base layouter continue from the
				// measured height, not from the current element's own layout.
				if (_heightInfos.TryGetValue(nIndex, out heightInfo))
				{
					HeightInformation = heightInfo;
				}
			}
		}

		/// <summary>
		/// Replaces the cell by virtual cell.
		/// </summary>
		/// <param name="sfcCell">The SFC cell.</param>
		/// <returns></returns>
		private SFCCell ReplaceCellByVirtualCell(SFCCell sfcCell)
		{
			// The first pass returns the original cell untouched, so no cells are removed while
			// heights are being measured.
			if (!_bFirstPass)
			{
				// Geometry and tag are read before RemoveCell, so the virtual cell can take the
				// removed cell's exact place.
				object tag = sfcCell.Tag;
				Rectangle boundingBoxElement = sfcCell.BoundingBoxElement;
				Rectangle boundingBoxWithSubElements = sfcCell.BoundingBoxWithSubelements;
				int nLineX = sfcCell.LineX;
				int nLineY = sfcCell.LineY;
				int nLineHeight = sfcCell.LineHeight;

				_adapter.RemoveCell(sfcCell);
				SFCVirtualCell virtualCell = new SFCVirtualCell(_adapter);
				// The virtual cell keeps the connection line, selection rectangle, bounds and
				// size, so neighbouring layout is unchanged.
				virtualCell.ConnectionLine(nLineX, nLineY, nLineHeight);
				virtualCell.SetSelectionRectangle(boundingBoxWithSubElements);
				virtualCell.Bounds = boundingBoxElement;
				virtualCell.Size = boundingBoxElement.Size;
				virtualCell.Tag = tag;
				_adapter.AddCell(virtualCell);
				return virtualCell;
			}
			return sfcCell;
		}
		
		#endregion

		#region ISFCElementVisitor methods

		/// <summary>
		/// Segments are forwarded straight to the base visit, with no height lookup or diff
		/// marking.
		/// </summary>
		void ISFCElementVisitor.VisitSegment(ISFCSegment sfcsegment)
		{
			VisitSegment(sfcsegment);
		}

		void ISFCElementVisitor.VisitTransition(ISFCTransition sfctrans)
		{
			// The order matters: the lowest point must be set before the base visit lays out the
			// element, and the cell it creates only exists for marking afterwards.
			PreProcessElement(sfctrans);
			VisitTransition(sfctrans);
			PostProcessElement(sfctrans);
		}

		void ISFCElementVisitor.VisitStep(ISFCStep sfcstep)
		{
			PreProcessElement(sfcstep);
			VisitStep(sfcstep);
			PostProcessElement(sfcstep);
		}

		void ISFCElementVisitor.VisitBranch(ISFCBranch sfcbranch)
		{			
			PreProcessElement(sfcbranch);
			VisitBranch(sfcbranch);
			PostProcessElement(sfcbranch);
		}

		void ISFCElementVisitor.VisitJump(ISFCJump sfcjump)
		{			
			PreProcessElement(sfcjump);
			VisitJump(sfcjump);
			PostProcessElement(sfcjump);
		}

		void ISFCElementVisitor.VisitMacro(ISFCMacro sfcmacro)
		{
			PreProcessElement(sfcmacro);
			VisitMacro(sfcmacro);
			PostProcessElement(sfcmacro);
		}

		void ISFCElementVisitor.VisitActionAssociation(ISFCActionAssociation sfcaa)
		{
			PreProcessElement(sfcaa);
			VisitActionAssociation(sfcaa);
			PostProcessElement(sfcaa);
		}

		#endregion

		/// <summary>
		/// Gets the heights.
		/// </summary>
		/// <value>The heights.</value>
		public LDictionary<int, HeightInfo> Heights
		{
			// After a first pass, this filled table is what a second-pass instance takes as its
			// heightInfos argument.
			get { return _heightInfos; }	
		}
	}
}
