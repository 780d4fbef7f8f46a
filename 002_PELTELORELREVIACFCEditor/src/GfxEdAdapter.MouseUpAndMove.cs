/*
 * Handles mouse-up and mouse-move on the CFC canvas. Mouse-up selects the connections under the
 * pointer, unlocks padlocked connections, commits a hovered connection segment as a move action,
 * and handles the routing and namespace buttons and any queued text edit. Mouse-move finds a
 * connection segment under the pointer, sets the cursor, hides stale tooltips, and, once the left
 * button drags past the drag limit, builds proxy cells and starts a drag-and-drop. _lineSegment
 * and _bPaintRubberline are set during mouse-move and read by mouse-up.
 * DragAndDropHelper.Singleton carries drag state across editors, and page-area rules stop a drag
 * that mixes the inner page with the outer margins.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CFCEditor
{
	internal partial class GfxEdAdapter : ICFCViewModel
	{
		#region ICFCViewModel Members

		private void OnMouseUp(object sender, MouseEventArgs e)
		{
			///due a bug in GfxEd for the timestamp of the mouse up event (doubleclick with the right mouse button) we reset
			/// the drag limit rectangle in order to avoid start of dragging
			_dragLimitRect = Rectangle.Empty;
			// Client coordinates are kept for padlock and button hit tests; canvas coordinates
			// feed the watch-box lookup; grid coordinates feed every routing-table lookup.
			Point clientPosMouse = new Point(e.X, e.Y);
			Point canvasPosArgs = Control.PointToCanvas(clientPosMouse);
			Point gridPointMousePosition = PixelToGrid(canvasPosArgs);

			//Reset online selection
			WatchBox watchBoxAt = null;
			// Watch boxes exist only while inline monitoring is active. A click on a watch box or
			// on the zoom controls leaves the connection selection unchanged.
			if (InlineMonitoring != null)
			{
				bool isClickInField;
				watchBoxAt = InlineMonitoring.GetWatchBoxAt(canvasPosArgs, out isClickInField);
			}
			if (watchBoxAt == null && !Control.ZoomControlsContain(e.Location))
			{
				// Jump to connection when clicking next to or on the connection line

				SelectConnection(gridPointMousePosition);

			}
			try
			{
				// The padlock rectangles of both the source and the destination pin cell are
				// tested, so a click on the padlock at either end unlocks connections. This works
				// only when the host is a CFCEditor. An exception in this loop ends only the loop,
				// and the rest of the handler still runs.
				foreach (long selectedConnectionId in GetSelectedConnectionIds())
				{
					ICFCConnection connection = Host.ImplementationObject.Find(selectedConnectionId) as ICFCConnection;
					if (connection != null)
					{
						CFCPinCell c = _cells[connection.SourcePinId] as CFCPinCell;
						if (c != null)
						{
							if (c.PadLockRectangle.Contains(clientPosMouse))
							{
								if (Host is CFCEditor)
								{
									((CFCEditor)Host).UnlockConnections();
								}
							}
						}
						c = _cells[connection.DestinationPinId] as CFCPinCell;
						if (c != null)
						{
							if (c.PadLockRectangle.Contains(clientPosMouse))
							{
								if (Host is CFCEditor)
								{
									((CFCEditor)Host).UnlockConnections();
								}
							}
						}
					}
				}
			}
			catch { }

			// Explicit routing
			if (_lineSegment != null && _bPaintRubberline && Host.AttemptToModify())
			{
				// Runs only for a segment picked during mouse-move while the rubberline flag is
				// set, and only when the host allows modification.
				ICFCRoutingImplementationObject impl = Host.RoutingImplementationObject;
				// Every connection passing through the segment's end point is collected, so the
				// move action and the redraw below cover all connections that share the segment.
				IEnumerable<long> connectionIds = _routingTable.GetConnectionIds(_lineSegment.EndPoint.X, _lineSegment.EndPoint.Y);
				_lineSegment.ExistingConnections = Common.GetRoutingConnectionsByConnectionIds(connectionIds, Host);
				MoveConnectionLineAction moveAction = new MoveConnectionLineAction(Host, _lineSegment, impl, gridPointMousePosition, _routingTable, this);
				// The action is performed only when the start point and the end point both change.
				// If either new point equals the old one, nothing is recorded.
				if (!object.Equals(_lineSegment.StartPoint, moveAction.NewStartpoint) && !object.Equals(_lineSegment.EndPoint, moveAction.NewEndpoint))
				{
					Host.PerformAction(moveAction, true, false, true);
					// Force redraw of connections
					foreach (ICFCRoutingConnection rc in _lineSegment.ExistingConnections)
					{
						ICFCConnection connection = impl.Find(rc.ConnectionId) as ICFCConnection;
						if (connection != null)
						{
							// Both pin cells of each affected connection are invalidated so that
							// its lines are redrawn along the new route.
							Invalidate(connection.SourcePinId, false);
							Invalidate(connection.DestinationPinId, false);
						}
					}
				}
			}

			if (this.InlineMonitoring == null && DrawRoutingButton)
			{
				// The position comes from the screen mouse position converted to client
				// coordinates, not from the event arguments.
				Point p = System.Windows.Forms.Control.MousePosition;
				Point control_local_pos = Control.PointToClient(p);
				if (e.Button == MouseButtons.Left)
				{
					if (ExplicitRoutingButtonBounds.Contains(control_local_pos) &&
					   Host.AttemptToModify())
					{
						// This is the routing button and we are not in readonly mode

						if (e.Clicks == 1)
						{
							// On a single click, a host that does not advise, together with the
							// option being unset, gives the auto-routing context menu, built from
							// the number of colliding connections. The host advising, or the
							// option being set, makes the user confirm explicit routing first. Any
							// other advise mode does nothing. A double click routes explicitly
							// with no question.
							if ((Host.AdviseRoutingMode == AdviseToRoutingMode.DoNotAdviseUser) &&
								!OptionsHelper.AdviseAdvancedRouting)
							{
								// Create auto routing button
								_routingContextMenu = CreateAutoRoutingContextMenu(_routingTable.GetCollisionConnectionIds().Count());
								if (_routingContextMenu != null)
								{
									_routingContextMenu.Show(Control, Control.PointToClient(p));
								}
							}
							else
							{
								if (Host.AdviseRoutingMode == AdviseToRoutingMode.AdviseUser ||
									(Host.AdviseRoutingMode == AdviseToRoutingMode.DoNotAdviseUser && OptionsHelper.AdviseAdvancedRouting)
									)
								{
									// Normal case: Inquire about explicit routing
									if (Common.CheckUserForAdvancedRoutingExplicit())
									{
										DoExplictRouting();
									}
								}
							}
						}
						else
						{
							// double click
							DoExplictRouting();
						}
					}
				}
			}

			if (this.InlineMonitoring == null && DrawToggleNamespaceVisibilityButton)
			{
				Point p = System.Windows.Forms.Control.MousePosition;
				Point control_local_pos = Control.PointToClient(p);
				if (e.Button == MouseButtons.Left)
				{
					// Unlike the routing button, this button does not call AttemptToModify before
					// acting.
					if (ToggleNamespaceVisibilityButtonBounds.Contains(control_local_pos))
					{
						CFCEditor cfcedit = Host as CFCEditor;
						if (cfcedit != null)
						{
							cfcedit.ToggleHideNamespaces();
						}
					}
				}
			}

			if (_editOnMouseUp != null)
			{
				// A text cell queued for editing starts editing here with its whole text selected.
				// Its parent is deselected so that only the text cell stays selected. The field is
				// cleared so the edit starts only once.
				_editOnMouseUp.Parent.Selected = false;
				_editOnMouseUp.Selected = true;
				_editOnMouseUp.BeginEdit(0, _editOnMouseUp.Text.Length);
				_editOnMouseUp = null;
			}
		}

		/// <summary>
		/// Only changes the selection and shows no error. For each connection at the grid point,
		/// the destination pin's cell is selected when the click itself hit no cell, and a grouped
		/// item selects its whole group. The Begin/EndMultiSelection pair brackets all these
		/// changes.
		/// </summary>
		public void SelectConnection(Point pointGrid)
		{
			// No Error dialog...only selection or deselection.
			IEnumerable<long> connectionsIds = _routingTable.GetConnectionIds(pointGrid.X, pointGrid.Y);
			// A null or empty result skips straight to the unroutable connections.
			if (connectionsIds != null && connectionsIds.Count() > 0)
			{
				Control.BeginMultiSelection();
				foreach (long cId in connectionsIds)
				{
					ICFCItem5 item = Host.GetReducedImplementationObject(false).Find(cId) as ICFCItem5;
					if (item != null && item is ICFCConnection)
					{
						// Deal with mixed networks
						Controls.Controls.GfxCell clickCell = Control.GetCellAt(GridToPixel(pointGrid));
						Controls.Controls.GfxCell destCell = GetCellForItem(((ICFCConnection)item).DestinationPinId);
						if (clickCell == null && destCell != null && destCell.Selected != true)
						{
							destCell.Selected = true;
						}
					}
					if (item != null && item.IsPartOfAGroup)
					{
						SelectGroup(item.ElementGroupId);
					}
				}
				Control.EndMultiSelection();
			}
			// Select unroutable connections
			if (!System.Windows.Forms.Control.ModifierKeys.HasFlag(Keys.Control))
			{
				_selectedUnroutableConnnections.Clear();
			}
			foreach (IUnroutableConnection con in _routingTable.UnroutableConnections)
			{
				// Unroutable connections are tested as straight lines from start point to end
				// point, with 0.5f passed to IsOnLine. A hit records the connection id and selects
				// the cell at its end point.
				if (Common.IsOnLine(con.StartPoint, con.EndPoint, pointGrid, 0.5f))
				{
					_selectedUnroutableConnnections.Add(con.ConnectionId);
					Controls.Controls.GfxCell cfccell = Control.GetCellAt(GridToPixel(con.EndPoint));
					if (cfccell != null && cfccell.Selected != true)
					{
						cfccell.Selected = true;
					}
				}
			}
		}

		/// <summary>
		/// The order matters. Segment detection runs first because the cursor depends on
		/// _lineSegment. The toolbox check may then replace the cursor when no segment is hovered.
		/// Left-button drag handling comes last.
		/// </summary>
		private void OnMouseMove(object sender, MouseEventArgs e)
		{
			ICFCRoutingImplementationObject impl = Host.RoutingImplementationObject;

			Cursor cursor = null;

			Point pointGrid = GetGridPointMousePosition();

			MouseMoveProcessLineSegment(impl, pointGrid, e);

			if (_lineSegment != null && this.InlineMonitoring == null)
			{
				// A horizontal segment gets HSplit and a vertical one VSplit. OppressRubberline
				// stays true while a segment is hovered, which lets the next move pass the button
				// check in MouseMoveProcessLineSegment.
				cursor = _lineSegment.Orientation == CFCObject.Orientation.Horizontal ? Cursors.HSplit : Cursors.VSplit;
				Control.OppressRubberline = true; // Unpaint potentially wrong drawn rubberline
			}
			else
			{
				cursor = Cursors.Default;
				Control.OppressRubberline = false;
			}


			bool bIsCross = MouseMoveProcessToolBox(e);

			if (_lineSegment == null)
			{
				// With no segment hovered, the toolbox result alone picks cross or arrow, so the
				// assignment in the else branch above is always overwritten.
				cursor = bIsCross ? Cursors.Cross : Cursors.Arrow;
			}
			if (cursor != null)
			{
				Control.Cursor = cursor;
			}

			// The tooltip is hidden as soon as the pointer leaves the rectangle it was shown for,
			// or when no rectangle is recorded.
			if (_toolTipRectangle.IsEmpty || !_toolTipRectangle.Contains(e.X, e.Y))
			{
				_toolTip.Hide(Control);
				_toolTipRectangle = Rectangle.Empty;
			}


			_currentMousePosition = new Point(e.X, e.Y);
			_windowInFront = true;

			// The test is a bit mask, so the left button pressed together with other buttons also
			// enters drag handling. Otherwise the dangling cells are cleared.
			if ((e.Button & MouseButtons.Left) == MouseButtons.Left)
			{
				MouseMoveProcessHoldingLeftMouseButton(e);
			}
			else
			{
				Control.SetDanglingCells(null, Point.Empty);
			}
		}

		private void MouseMoveProcessLineSegment(ICFCRoutingImplementationObject impl, Point pointGrid, MouseEventArgs e)
		{
			// Nothing happens during monitoring, in read-only mode, or when a button is pressed
			// while the rubberline is not suppressed.
			if (InlineMonitoring != null || ReadOnly == true ||
				(e.Button != MouseButtons.None && Control.OppressRubberline == false))
			{
				return;
			}

			if (impl != null && _bPaintRubberline == false)
			{
				// When the rubberline flag is clear, a new segment is searched for.
				MouseMoveProcessLineSegmentNoRubberline(impl, pointGrid, e);
				return;
			}

			// The flag is set only when the previous move had XButton1 pressed. Any other button
			// state turns it off and repaints to erase the drawn rubberline.
			if (e.Button != MouseButtons.XButton1 && _bPaintRubberline == true)
			{
				_bPaintRubberline = false;
				Control.Repaint();
				return;
			}

			if (e.Button != MouseButtons.XButton1)
			{
				_bPaintRubberline = false;
			}
		}

		private void MouseMoveProcessLineSegmentNoRubberline(ICFCRoutingImplementationObject impl, Point pointGrid, MouseEventArgs e)
		{
			// The segment can only be found through an ICFCConnectionPathTable4, and only on the
			// currently selected page.
			if (impl.RoutingPaths is ICFCConnectionPathTable4)
			{
				// ...Get path object to call overload of ConnectionPathTable2.GetLineSegment(...)
				_lineSegment = ((ICFCConnectionPathTable4)impl.RoutingPaths).GetLineSegment(pointGrid, Common.GetSelectedPageId(Host));
			}
			else
			{
				_lineSegment = null;
			}

			// 510576, also 518693
			if (_lineSegment != null && !_lineSegment.StartPoint.IsJoint && _lineSegment.EndPoint.IsJoint)
			{
				// deny moving connection line starting from pin to connection joint
				_lineSegment = null;
			}
			else if (_lineSegment != null && _lineSegment.StartPoint.IsJoint && _lineSegment.EndPoint.IsJoint)
			{
				// deny moving connection line between two joints
				_lineSegment = null;
			}

			MouseMoveSubProcessCheckForPartOfGroup(impl, pointGrid);

			if (_lineSegment != null)
			{
				_bPaintRubberline = true;
				// The segment's points are given the same unroutable marker that the routing table
				// holds for those grid points.
				if (_routingTable.GetPointFlags(_lineSegment.StartPoint.ToPoint()).HasFlag(PointFlags.DoesBelongToAnUnroutableConnection))
				{
					_lineSegment.StartPoint.Flags |= PointFlags.DoesBelongToAnUnroutableConnection;
				}
				if (_routingTable.GetPointFlags(_lineSegment.EndPoint.ToPoint()).HasFlag(PointFlags.DoesBelongToAnUnroutableConnection))
				{
					_lineSegment.EndPoint.Flags |= PointFlags.DoesBelongToAnUnroutableConnection;
				}
			}

			// With no extra button, a found segment sets the flag above and it is cleared again
			// below with a repaint. So the flag survives a move only while XButton1 is the pressed
			// button.
			if (e.Button == MouseButtons.XButton1)
			{
				_bPaintRubberline = true;
				return;
			}

			if (e.Button != MouseButtons.XButton1 && _bPaintRubberline == true)
			{
				_bPaintRubberline = false;
				Control.Repaint();
				return;
			}

			_bPaintRubberline = false;
		}

		/// <summary>
		/// If any connection at the point belongs to a group, segment moving is cancelled for the
		/// whole point, even when the other connections there are not grouped.
		/// </summary>
		private void MouseMoveSubProcessCheckForPartOfGroup(ICFCRoutingImplementationObject impl, Point pointGrid)
		{
			if (_lineSegment != null)
			{
				// Deal with Icons which are part of a group

				IEnumerable<long> connectionsIds = _routingTable.GetConnectionIds(pointGrid.X, pointGrid.Y);
				foreach (long cId in connectionsIds)
				{
					ICFCItem5 item = impl.Find(cId) as ICFCItem5;
					if (item != null && item.IsPartOfAGroup)
					{
						_lineSegment = null;
						_bPaintRubberline = false;
					}
				}
			}
		}

		/// <summary>
		/// A pending insert-by-command always shows a cross. Otherwise a toolbox item other than a
		/// free comment shows a cross depending on what is hovered. With no such item, a left press
		/// records this host and its object guid as the drag-and-drop source.
		/// </summary>
		private bool MouseMoveProcessToolBox(MouseEventArgs e)
		{
			// If an element is going to be dragged in any case set prevent drag reset to false,
			// otherwise show a cross if we have a toolbox item which is going to be dropped
			bool bIsCross = false;

			if (Host.InsertByCommandItem != ItemType.None)
			{
				bIsCross = true;
			}
			else
			{
				ItemType selectedItemType = Host.SelectedToolBoxItem;

				if (selectedItemType != ItemType.None && selectedItemType != ItemType.FreeComment)
				{
					bIsCross = MouseMoveSubProcessCrosshairForItemType(selectedItemType, e);
				}
				// p: start a drag'n'drop process
				else if (e.Button == MouseButtons.Left)
				{
					DragAndDropHelper.Singleton.DnDSourceHost = Host;
					DragAndDropHelper.Singleton.DnDBeginDragObjectGuid = Host.ObjectGuid;
				}
			}

			// The cross is suppressed when the number of selected pages is not exactly one. A null
			// page list leaves the cross unchanged.
			if (Host.SelectedPageIds != null && Host.SelectedPageIds.Length != 1)
			{
				bIsCross = false;
			}

			return bIsCross;
		}

		/// <summary>
		/// Element types test the hovered area with true and an empty rectangle. Jump and Return
		/// pass their own item-type rectangle. Position selectors pass false with their rectangle.
		/// Pins need only some cell under the pointer, and every other type gives no cross.
		/// </summary>
		private bool MouseMoveSubProcessCrosshairForItemType(ItemType tbi, MouseEventArgs e)
		{
			// If an element is going to be dragged in any case set prevent drag reset to false,
			// otherwise show a cross if we have a toolbox item which is going to be dropped
			bool bIsCross = false;
			Point pointCanvas = Control.PointToCanvas(new Point(e.X, e.Y));
			Controls.Controls.GfxCell pointedCell = Control.GetCellAt(pointCanvas);

			switch (tbi)
			{
				case ItemType.FbInstance:
				case ItemType.FuncInstance:
				case ItemType.Label:
				case ItemType.Input:
				case ItemType.Output:
				case ItemType.WindowConstant:
				case ItemType.FreeConstant:
				case ItemType.CflabelUsage:
				case ItemType.FreeCflabel:
					if (TestHoveredTargetArea(pointedCell, pointCanvas, true, Rectangle.Empty))
					{
						bIsCross = true;
					}
					break;
				case ItemType.Jump:
					if (TestHoveredTargetArea(pointedCell, pointCanvas, true,
											GetTestRectOfItemType(tbi)))
					{
						bIsCross = true;
					}
					break;
				case ItemType.Return:
					if (TestHoveredTargetArea(pointedCell, pointCanvas, true,
											GetTestRectOfItemType(tbi)))
					{
						bIsCross = true;
					}
					break;
				case ItemType.PinParent:
				case ItemType.PinChild:
					if (pointedCell != null)
					{
						bIsCross = true;
					}
					break;
				case ItemType.OutputPositionSelector:
					if (TestHoveredTargetArea(pointedCell, pointCanvas, false,
											GetTestRectOfItemType(tbi)))
					{
						bIsCross = true;
					}
					break;
				case ItemType.InputPositionSelector:
					if (TestHoveredTargetArea(pointedCell, pointCanvas, false,
											GetTestRectOfItemType(tbi)))
					{
						bIsCross = true;
					}
					break;
			}
			return bIsCross;
		}

		private void MouseMoveProcessHoldingLeftMouseButton(MouseEventArgs e)
		{
			// A drag starts only after the pointer leaves _dragLimitRect. An empty rectangle,
			// which mouse-up sets, starts no drag at all.
			if (_dragLimitRect != Rectangle.Empty && _dragLimitRect.Contains(e.X, e.Y) != true)
			{
				// Begin: for dragging single pins (hold left mouse button on one pin)
				Point clientPosArgs = new Point(e.X, e.Y);
				Point canvasPosArgs = Control.PointToCanvas(clientPosArgs);
				CFCCell pointedCell = Control.GetCellAt(canvasPosArgs) as CFCCell;

				if (pointedCell == null)
				{
					// When the pointer is over no cell but exactly one cell is selected, that cell
					// is used as the drag subject.
					if (Control.SelectedCells != null && Control.SelectedCells.Count == 1)
					{
						pointedCell = Control.SelectedCells[0] as CFCCell;
					}
				}
				// A pin cell is dragged by itself, and the element drag below is skipped.
				if (pointedCell != null && pointedCell is CFCPinCell)
				{
					MouseMoveSubProcessSinglePinCell(pointedCell);
					return;
				}
				// End: for dragging single pins

				// Determine element which is beneath mouse pointer
				LList<Controls.Controls.GfxCell> draggingProxyCells = new LList<Controls.Controls.GfxCell>();
				LList<long> itemIds = new LList<long>();
				LList<ItemInfo> itemInfos = new LList<ItemInfo>();
				IPreCompileContext pcc = Common.GetPrecompileContext(Host.ProjectHandle, Host.ObjectGuid);
				PageArea? area = null;

				// A return element grabbed by its text is dragged even though nothing is selected.
				MouseMoveSubProcessMaybeDragReturnElementAtText(pointedCell, canvasPosArgs, ref draggingProxyCells, ref itemIds);

				foreach (CFCCell cell in Control.SelectedCells.OfType<CFCCell>())
				{
					// A true result aborts the whole drag, because the selection mixes
					// incompatible page areas.
					if (MouseMoveSubProcessCell(cell, canvasPosArgs, ref draggingProxyCells, ref itemIds, ref area)) return;
					MouseMoveSubProcessCellItemInfo(cell, pcc, ref itemInfos);
				}

				// The default of InnerPage guarantees that area.Value can be read in
				// MouseMoveSubProcessAdjustDanglingArea.
				if (area.HasValue == false)
				{
					area = PageArea.InnerPage;
				}

				DanglingCellsArea danglingCellsArea = MouseMoveSubProcessAdjustDanglingArea(area);

				MouseMoveSubProcessPrepareDataObject(draggingProxyCells, itemInfos, itemIds, danglingCellsArea);
			}
		}

		private void MouseMoveSubProcessSinglePinCell(CFCCell pointedCell)
		{
			// DoDragDrop blocks until the drop ends, so the rubberband cleanup below runs after
			// the drag is over.
			Control.DoDragDrop(pointedCell, DragDropEffects.Move | DragDropEffects.Link);
			Control.EraseRubberbandLine();

			// Update connections which cross 2 editors
			if (DragAndDropHelper.Singleton.DnDConnectionTo2ndEditorGuid != Guid.Empty)
			{
				// When the connection was dragged to a second editor, that editor's rubberband is
				// erased too. The guid is then reset so that the next drag starts clean.
				ICFCRoutedViewModel secondEditor = Common.GetImplementationViewModelFromObject(Host.ProjectHandle, DragAndDropHelper.Singleton.DnDConnectionTo2ndEditorGuid);
				Debug.Assert(secondEditor != null);
				secondEditor.Control.EraseRubberbandLine();

				DragAndDropHelper.Singleton.DnDConnectionTo2ndEditorGuid = Guid.Empty;
			}
		}

		/// <summary>
		/// Proxy bounds are the cell position minus the snapped pointer, which keeps the cell's
		/// offset from the pointer. Example: a cell at (120,80) with the snapped pointer at
		/// (100,60) gets proxy bounds at (20,20) with the same size. Box-element children get a
		/// proxy with empty bounds that skips itemIds and the area check. Children of a basic
		/// element drag their parent, and other parents add nothing.
		/// </summary>
		private bool MouseMoveSubProcessCell(CFCCell cell, Point pointCanvas, ref LList<Controls.Controls.GfxCell> draggingProxyCells, ref LList<long> itemIds, ref PageArea? area)
		{
			// Create an element proxy that has the same coordinates as the current one
			// For cells with no parent
			if (cell.Parent == null)
			{
				CFCProxyCell proxyCell = new CFCProxyCell(cell, false);
				Point pointWithSnap = SnapToGrid(pointCanvas);
				proxyCell.Bounds = new Rectangle(cell.Left - pointWithSnap.X, cell.Top - pointWithSnap.Y,
												cell.Width, cell.Height);

				if (AddDraggedItemsToListOnlyOnce(proxyCell, cell, ref draggingProxyCells, ref itemIds, ref area)) return true;
			}
			else if (cell.Parent is CFCBoxElementCell)
			{
				/// Do not drag box elements (moving box elements inside an area is specialized below)
				CFCProxyCell proxyCell = new CFCProxyCell(cell, true);
				Point pointWithSnap = SnapToGrid(pointCanvas);
				proxyCell.Bounds = Rectangle.Empty;

				draggingProxyCells.Add(proxyCell);
			}
			else // For cells that interest us
			{
				if (cell.Parent is CFCBasicElementCell)
				{
					CFCBasicElementCell parentCell = (CFCBasicElementCell)cell.Parent;
					CFCProxyCell proxyCell = new CFCProxyCell(parentCell, false);
					Point pointWithSnap = SnapToGrid(pointCanvas);
					proxyCell.Bounds = new Rectangle(parentCell.Left - pointWithSnap.X, parentCell.Top - pointWithSnap.Y,
													parentCell.Width, parentCell.Height);

					if (AddDraggedItemsToListOnlyOnce(proxyCell, parentCell, ref draggingProxyCells, ref itemIds, ref area)) return true;
				}
			}
			return false;
		}

		private bool MouseMoveProcessCellProhibitDragDropForDifferentAreas(CFCCell cell, ref PageArea? area)
		{
			// A missing cell or element means no restriction.
			if (cell == null)
			{
				return false;
			}

			ICFCElement2 element2 = Host.ImplementationObject.Find(cell.ItemId) as ICFCElement2;
			if (element2 == null)
			{
				return false;
			}
			Guid guid = TypeGuidAttribute.FromObject(element2).Guid;
			// An input-declaration element inside the input outer margin, or an output-layout
			// element inside the output outer margin, sets DnDInOrOutputInMargin.
			if ((element2.PageArea == PageArea.InputDecl) &&
				GetMarginRect(element2, PageArea.InOuterMargin).Contains(cell.AbsoluteBounds))
			{
				DragAndDropHelper.Singleton.DnDInOrOutputInMargin = true;
			}
			else if ((element2.PageArea == PageArea.OutputLayout) &&
				GetMarginRect(element2, PageArea.OutOuterMargin).Contains(cell.AbsoluteBounds))
			{
				DragAndDropHelper.Singleton.DnDInOrOutputInMargin = true;
			}

			// enforce dropping beside area borders into outer margins
			if (guid == APEnvironment.CFCInputElementTypeGuid && element2.PageArea == PageArea.InnerPage)
			{
				if (Host.AttemptToModify())
				{
					element2.PageArea = PageArea.InputDecl;
				}
			}
			else if (guid == APEnvironment.CFCOutputElementTypeGuid && element2.PageArea == PageArea.InnerPage)
			{
				if (Host.AttemptToModify())
				{
					element2.PageArea = PageArea.OutputLayout;
				}
			}

			if (MouseMoveProcessCellProhibitDragDropForDifferentAreasCheckLocal(element2, ref area))
			{
				return true;
			}

			return false;
		}

		private bool MouseMoveProcessCellProhibitDragDropForDifferentAreasCheckLocal(ICFCElement2 element, ref PageArea? area)
		{
			// The first element sets the area. Inner page followed by an outer-margin element
			// returns true. Inner page followed by InputDecl or OutputLayout changes the area to
			// that one. The reverse order, a margin first and then the inner page, keeps the
			// margin area and returns false.
			PageArea currentElementPageArea = element != null ? element.PageArea : PageArea.InnerPage;

			if (area == null)
			{
				area = currentElementPageArea;
			}
			else if (area.Value != currentElementPageArea)
			{
				if (area.Value == PageArea.InnerPage && (currentElementPageArea == PageArea.InOuterMargin || currentElementPageArea == PageArea.OutOuterMargin))
				{
					return true;
				}
				if (area.Value == PageArea.InnerPage && (currentElementPageArea == PageArea.InputDecl || currentElementPageArea == PageArea.OutputLayout))
				{
					area = currentElementPageArea;
				}
			}
			return false;
		}

		private void MouseMoveSubProcessCellItemInfo(CFCCell cell, IPreCompileContext pcc, ref LList<ItemInfo> itemInfos)
		{
			ICFCItem item = Host.ImplementationObject.Find(cell.ItemId);
			// Item infos are collected only for text items, and only when a precompile context
			// exists.
			if (pcc != null && item != null)
			{
				ItemInfo itemInfo = null;
				if (item is ICFCText)
				{
					itemInfo = Common.GetItemInfoForText(pcc, (ICFCText)item, Host.ObjectGuid, Host.ProjectHandle);
				}
				if (itemInfo != null)
				{
					itemInfos.Add(itemInfo);
				}
			}
		}

		private void MouseMoveSubProcessMaybeDragReturnElementAtText(CFCCell pointedCell, Point pointCanvas, ref LList<Controls.Controls.GfxCell> draggingProxyCells, ref LList<long> itemIds)
		{
			// Applies only when nothing is selected and the pointer is on the text cell of a
			// return element.
			if (Control.SelectedCells.Count < 1)
			{
				CFCSynEdTextCell textCell = pointedCell as CFCSynEdTextCell;
				if (textCell != null)
				{
					CFCReturnElementCell returnCell = textCell.Parent as CFCReturnElementCell;
					if (returnCell != null)
					{
						CFCProxyCell proxyCell = new CFCProxyCell(returnCell, false);
						Point pointWithSnap = SnapToGrid(pointCanvas);
						proxyCell.Bounds = new Rectangle(returnCell.Left - pointWithSnap.X, returnCell.Top - pointWithSnap.Y,
														returnCell.Width, returnCell.Height);
						draggingProxyCells.Add(proxyCell);
						itemIds.Add(proxyCell.Cell.ItemId);
					}
				}
			}
		}

		private DanglingCellsArea MouseMoveSubProcessAdjustDanglingArea(PageArea? area)
		{
			// The area is widened toward the page edge for the dragged page area. Example for
			// InOuterMargin: an old rectangle (50,10,30,20) becomes (0,10,50,20). The original is
			// returned so that it can be restored after the drop.
			DanglingCellsArea danglingCellsArea = Control.DanglingCellsArea;
			if (danglingCellsArea != null && area.Value == PageArea.InOuterMargin)
			{
				Control.DanglingCellsArea = new DanglingCellsArea(new Rectangle(0, danglingCellsArea.Rectangle.Top, danglingCellsArea.Rectangle.Left, danglingCellsArea.Rectangle.Height), false);
				// Force DnDSnapToX to true for avoiding move by two events
				DragAndDropHelper.Singleton.DnDSnapToX = true;
			}
			else if (danglingCellsArea != null && area.Value == PageArea.OutOuterMargin)
			{
				// For the output outer margin, the area starts at the old right edge and takes the
				// page width. The outer-margin cases also set DnDSnapToX.
				Control.DanglingCellsArea = new DanglingCellsArea(new Rectangle(danglingCellsArea.Rectangle.Right, danglingCellsArea.Rectangle.Top, _pageSize.Width, danglingCellsArea.Rectangle.Height), false);
				// Force DnDSnapToX to true for avoiding move by two events
				DragAndDropHelper.Singleton.DnDSnapToX = true;
			}
			else if (danglingCellsArea != null && area.Value == PageArea.InputDecl) // Input Declaration
			{
				Control.DanglingCellsArea = new DanglingCellsArea(new Rectangle(0, danglingCellsArea.Rectangle.Top, danglingCellsArea.Rectangle.Left + danglingCellsArea.Rectangle.Width, danglingCellsArea.Rectangle.Height), false);
			}
			else if (danglingCellsArea != null && area.Value == PageArea.OutputLayout) // Output Layout
			{
				// For OutputLayout, Right minus Width equals the old left edge, and the page width
				// is taken as the width.
				Control.DanglingCellsArea = new DanglingCellsArea(new Rectangle(danglingCellsArea.Rectangle.Right - danglingCellsArea.Rectangle.Width, danglingCellsArea.Rectangle.Top, _pageSize.Width, danglingCellsArea.Rectangle.Height), false);
			}
			return danglingCellsArea;
		}

		private void MouseMoveSubProcessPrepareDataObject(LList<Controls.Controls.GfxCell> draggingProxyCells, LList<ItemInfo> itemInfos, LList<long> itemIds, DanglingCellsArea danglingCellsArea)
		{
			DataObject data = new DataObject(draggingProxyCells);

			// evaluation of ItemInfos
			if (itemInfos.Count > 0 && Host.OnlineState.OnlineApplication != Guid.Empty)
			{
				string instanceName = string.Format("{0}.{1}", Host.OnlineState.InstancePath, itemInfos[0].LocalInstancePath);
				data.SetData("AP_EditorExpressionData", instanceName);
			}

			if (!DragAndDropHelper.Singleton.DnDSuppressed)
			{
				Control.DoDragDrop(data, DragDropEffects.Copy | DragDropEffects.Move);

				Control.SetDanglingCells(null, Point.Empty);
				// A drop that ended in another object (end guid set and different from the begin
				// guid) removes the dragged items from this editor, if modification is allowed, so
				// the drag acts as a move between editors.
				if (DragAndDropHelper.Singleton.DnDEndDragObjectGuid != Guid.Empty &&
					DragAndDropHelper.Singleton.DnDBeginDragObjectGuid != DragAndDropHelper.Singleton.DnDEndDragObjectGuid
					&& Host.AttemptToModify())
				{
					Host.PerformAction(new RemoveAction(Host, itemIds.ToArray(), true, false), true, false, true);
				}

				// Restore dangling area
				Control.DanglingCellsArea = danglingCellsArea;

				DragAndDropHelper.Singleton.DnDSnapToX = false;
			}
		}

		/// <summary>
		/// Each item id is added only once, and the area check runs only on that first add and only
		/// with exactly one selected page. A true result aborts the drag.
		/// </summary>
		private bool AddDraggedItemsToListOnlyOnce(CFCProxyCell proxyCell, CFCCell cellToAdd, ref LList<Controls.Controls.GfxCell> draggingProxyCells, ref LList<long> itemIds, ref PageArea? area)
		{
			long itemId = proxyCell.Cell.ItemId;
			if (itemIds.Contains(itemId) != true)
			{
				draggingProxyCells.Add(proxyCell);
				itemIds.Add(proxyCell.Cell.ItemId);
				if (Host.SelectedPageIds != null && Host.SelectedPageIds.Length == 1 &&
					MouseMoveProcessCellProhibitDragDropForDifferentAreas(cellToAdd, ref area))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Page and margin sizes are in grid units, replaced by defaults when zero or negative, and
		/// scaled by GridSize to pixels. Example: width 100, margin 10, GridSize 10 gives 1000 and
		/// 100. InOuterMargin is then x 0 width 100, OutOuterMargin x 900 width 100, InputDecl x 0
		/// width 900, OutputLayout x 100 width 900, and the default x 100 width 800. A null element
		/// or page gives Rectangle.Empty.
		/// </summary>
		internal Rectangle GetMarginRect(ICFCElement2 element, PageArea area)
		{
			Rectangle marginRect = Rectangle.Empty;
			if (element != null)
			{
				ICFCPage page = element.OwningPage;
				if (page != null)
				{
					int pageWidth = ((ICFCItem)page).Bounds.Width;
					if (pageWidth <= 0)
					{
						pageWidth = OptionsHelper.DefaultPageWidth;
					}
					int pageHeight = ((ICFCItem)page).Bounds.Height;
					if (pageHeight <= 0)
					{
						pageHeight = OptionsHelper.DefaultPageHeight;
					}
					int marginWidth = page.MarginWidth;
					if (marginWidth <= 0)
					{
						marginWidth = OptionsHelper.DefaultMarginWidth;
					}
					pageWidth *= GridSize;
					pageHeight *= GridSize;
					marginWidth *= GridSize;

					switch (area)
					{
						case PageArea.InOuterMargin:
							marginRect = new Rectangle(0, 0, marginWidth, pageHeight);
							break;
						case PageArea.OutOuterMargin:
							marginRect = new Rectangle(pageWidth - marginWidth, 0, marginWidth, pageHeight);
							break;
						case PageArea.InputDecl:
							marginRect = new Rectangle(0, 0, marginWidth + (pageWidth - 2 * marginWidth), pageHeight);
							break;
						case PageArea.OutputLayout:
							marginRect = new Rectangle(marginWidth, 0, pageWidth - marginWidth, pageHeight);
							break;
						default:
							marginRect = new Rectangle(marginWidth, 0, pageWidth - 2 * marginWidth, pageHeight);
							break;
					}
				}
			}
			return marginRect;
		}
		#endregion
	}
}
