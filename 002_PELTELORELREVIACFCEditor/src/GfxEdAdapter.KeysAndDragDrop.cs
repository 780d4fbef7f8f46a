/*
 * Handles keyboard and drag-and-drop input for the CFC graphical editor and turns it into model
 * changes through Host actions. Arrow keys select connected pins (Ctrl), move selected elements by
 * one grid step (Shift), or move the selection to a neighbouring cell (no modifier). A typed
 * character either starts editing the single selected text or, through ConnectOnType, creates a
 * new element wired to the single selected pin. OnDragDrop converts the drop point to canvas
 * coordinates, snaps it to the grid and dispatches on the data format to the toolbox, cell-move,
 * pin-rearrangement, pin-move, pin-link and data-drop helpers, most of which are guarded by
 * Host.AttemptToModify.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.CFCEditor;
using PELTELOR.ElreVia.CFCObject;

using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.PropertyEditor;
using PELTELOR.ElreVia.NavigatorControl;
using PELTELOR.ElreVia.LanguageModelUtilities;


namespace PELTELOR.ElreVia.CFCEditor
{
	// -----------------------------------------------------------------------------
	// Class: GfxEdAdapter

	/// <summary>
	/// Central event processing and layout calculation
	/// </summary>
	// -----------------------------------------------------------------------------
	internal partial class GfxEdAdapter : ICFCViewModel, IDisposable, ICFCRoutedViewModel
	{
		#region Event Handling Methods

		/// <summary>
		/// Called when the mouse leaves the editor window.
		/// </summary>
		/// <param name="sender">The <see cref="GfxEdControl"/> in which the mouse was moved.</param>
		/// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
		/// <remarks>Only used by <see cref="PELTELOR.ElreVia.CFCEditor.GfxEdAdapter"/>.</remarks>
		private void OnMouseLeave(object sender, EventArgs e)
		{
			// Hides the tooltip and resets the tracked mouse state; the empty rectangle and point
			// mean that nothing is hovered.
			_toolTip.Hide(Control);
			_toolTipRectangle = Rectangle.Empty;
			_currentMousePosition = Point.Empty;
			_windowInFront = false;
		}

		private void OnKeyDown(object sender, KeyEventArgs e)
		{
			// The switch below still runs for these keys: with Ctrl alone the navigation branch is
			// skipped because it requires no Ctrl, but Ctrl+Shift both selects connected pins and
			// moves the selection.
			if (e.Control && e.KeyCode == Keys.Left)
			{
				SelectConnectedOutputPins();
			}
			else if (e.Control && e.KeyCode == Keys.Right)
			{
				SelectConnectedInputPins();
			}

			switch (e.KeyCode)
			{
				case Keys.Left:
				case Keys.Right:
				case Keys.Up:
				case Keys.Down:
				{
					if (e.Shift)
					{
						// Moving changes the model, so nothing happens unless the host allows
						// modification.
						if (!Host.AttemptToModify())
							return;

						Point movement;
						// Maps the key to a unit step in grid units; the outer case labels never
						// reach the default, which only keeps movement definitely assigned.
						switch (e.KeyCode)
						{
							case Keys.Left:
								movement = new Point(-1, 0);
								break;
							case Keys.Right:
								movement = new Point(1, 0);
								break;
							case Keys.Up:
								movement = new Point(0, -1);
								break;
							case Keys.Down:
								movement = new Point(0, 1);
								break;
							default:
								return;
						}

						// Rectangle.Empty marks that no basic element has been seen yet; the
						// result is the union of all selected basic-element bounds in pixels, and
						// ids collects their items.
						Rectangle bounds = Rectangle.Empty;
						var ids = new LList<long>();

						foreach (GfxCell cell in Control.SelectedCells)
						{
							if (cell is CFCBasicElementCell)
							{
								if (bounds == Rectangle.Empty)
								{
									bounds = cell.AbsoluteBounds;
								}
								else
								{
									bounds = Rectangle.Union(bounds, cell.AbsoluteBounds);
								}
								ids.Add(((CFCBasicElementCell)cell).ItemId);
							}
						}

						// Only the tested rectangle is shifted, by one grid step in pixels. With
						// GridSize 10 and bounds at X=10, moving left gives X=0, which fails Left
						// > 0, so the move is refused. If no basic element is selected, bounds
						// stays empty and one coordinate remains 0, so nothing moves.
						bounds.X += movement.X * GridSize;
						bounds.Y += movement.Y * GridSize;

						if (bounds.Left > 0 && bounds.Top > 0)
						{
							// OnMoved receives the step in grid units, while the shifted pixel
							// bounds are used only to scroll the destination into view.
							OnMoved(sender, new CFCItemsMovedEventArgs(ids.ToArray(), movement));
							Control.EnsureVisible(bounds);
						}
					}
					else if (!e.Alt && !e.Control)
					{
						// instead of resizing the basic elements, an easier mechanism was implemented to reach all connected items easily: 
						// by keyboard, the next selectable GFX-Cell in the chosen direction gets focus and selection

						// get old selected object
						GfxCell oldSelectedCell = Control.SelectedCells.Count > 0 ? Control.SelectedCells[0] : null;
						// Only the first selected cell is the origin; with an empty selection,
						// null is passed to the neighbour lookup.
						GfxCell selectableCell = null;
						switch (e.KeyCode)
						{
							case Keys.Left:
							{
								selectableCell = Control.GetSelectableLeftNeighborCell(oldSelectedCell);
								break;
							}
							case Keys.Up:
							{
								selectableCell = Control.GetSelectableTopNeighborCell(oldSelectedCell);
								break;
							}
							case Keys.Right:
							{
								selectableCell = Control.GetSelectableRightNeighborCell(oldSelectedCell);
								break;
							}
							case Keys.Down:
							{
								selectableCell = Control.GetSelectableBottomNeighborCell(oldSelectedCell);
								break;
							}
						}
							
						// select next sibling
						if (selectableCell != null)
						{
							// deselect old selected
							DeselectAll();
							// The old selection was cleared just above, so only the found
							// neighbour ends up selected and it is scrolled into view.
							selectableCell.Selected = true;
							Control.EnsureVisible(selectableCell);
						}
					}
					break;
				}
			}
		}

		/// <summary>
		/// Starts editing the selected text, or connects the selected pin to a new element on typing.
		/// </summary>
		/// <param name="sender">The <see cref="GfxEdControl"/> in which the key was pressed.</param>
		/// <param name="e">An <see cref="KeyPressEventArgs"/> that contains the event data.</param>
		private void OnKeyPress(Object sender, KeyPressEventArgs e)
		{
			if (!Host.AttemptToModify())
			{
				return;
			}

			// Escape (character 27) never starts an edit or a connection.
			if (e.KeyChar == 27)
			{
				return;
			}

			// Typing acts only on an unambiguous target: a second selected text or a second
			// selected pin aborts without doing anything.
			ICFCPin pin = null;
			ICFCText text = null;
			foreach (long id in SelectedItems)
			{
				ICFCItem item = Host.ImplementationObject.Find(id);
				Debug.Assert(item != null);

				if (item is ICFCText)
				{
					if (text == null)
					{
						text = (ICFCText)item;
					}
					else
					{
						return;
					}
				}

				if (item is ICFCPin)
				{
					if (pin == null)
					{
						pin = (ICFCPin)item;
						continue;
					}
					return;
				}
			}

			// A modifiable text takes precedence over a pin; an unmodifiable text falls through to
			// connect-on-type for the selected pin.
			if (text != null && text.Modifiable)
			{
				CFCTextCell cell = GetCellForItem(text.Id) as CFCTextCell;
				Debug.Assert(cell != null);

				// The typed character is handed over so that it becomes the first input of the
				// edit.
				cell.BeginEdit(e.KeyChar);
				return;
			}

			// Connect on Type
			if (pin != null)
			{
				// Passes the typed key and no preset text, so the new element's text editor opens
				// with that key.
				ConnectOnType(pin, e.KeyChar, null);
			}
		}


		/// <summary>
		/// Inserts a new element beside the given pin and connects it. An input pin gets a method
		/// call on its left whose only output feeds the pin; an output pin gets an assignment
		/// output on its right whose only input receives it. The new element is then selected and
		/// joins the pin owner's group; if a key is given, its start text is opened for editing.
		/// </summary>
		private void ConnectOnType(ICFCPin selectedPin, char? key, string stText)
		{
			// Remember scroll position - might have changed
			int iOldVert = Control.VerticalScroll.Value;
			// The scroll positions are restored only in the output branch's finally block.
			int iOldHorz = Control.HorizontalScroll.Value;

			ICFCElement call = null;
			ICFCText textStart = null;

			switch (selectedPin.Direction)
			{
				case PinDirection.Input:
				case PinDirection.IN_OPTIONAL:
				{
					// An input pin takes one incoming connection, so if any connection already
					// ends at this pin, nothing is created.
					foreach (ICFCItem item in Host.ImplementationObject.Items)
					{
						if (item is ICFCConnection && ((ICFCConnection)item).DestinationPin == selectedPin)
						{
							// Already connected, do nothing !
							// happens when you press Esc and then press key then you do not want a new call or connection !! you want edit ststart edit
							return;
						}
					}

					try
					{
						// BeginUpdate/EndUpdate and the compound action are closed in finally, so
						// the insert and the connection form one compound action even if a step
						// throws.
						BeginUpdate(true);
						Host.BeginCompoundAction();

						GfxCell connectedGfxCell = GetCellForItem(selectedPin.Id);
						Debug.Assert(connectedGfxCell != null);
						// Places the call 5 grid units left of the pin, clamped at 0 and aligned
						// to its top; with GridSize 10 and Left 30, x = max(0, 30 - 50) = 0. The
						// point is converted to control coordinates because InsertNewObject is
						// given control points here and in the toolbox drop.
						Point mousePos = new Point(Math.Max(0, connectedGfxCell.AbsoluteBounds.Left - 5 * GridSize), connectedGfxCell.AbsoluteBounds.Top);
						Point newCall = Control.PointToControl(mousePos);

						// A null id means nothing was inserted; call then stays null and the
						// selection and edit steps below are skipped.
						long? conId = InsertNewObject(ItemType.MethodCall, newCall, out textStart, stText);
						if (conId.HasValue)
						{
							call = Host.ImplementationObject.Find(conId.Value) as ICFCElement;
							Debug.Assert(call != null);
							// The new call is expected to have exactly one output, which becomes
							// the connection's source.
							Debug.Assert(call.Outputs.Count == 1);

							ICFCPin callPin = call.Outputs[0] as ICFCPin;
							Debug.Assert(callPin != null);

							ICFCConnection newConnection = APEnvironment.CreateCFCConnection();
							Debug.Assert(newConnection != null);

							newConnection.SourcePin = callPin;
							newConnection.DestinationPin = selectedPin;

							// Both pin cells are invalidated so that they are redrawn with their
							// new connected state.
							Invalidate(selectedPin.Id);
							Invalidate(callPin.Id);

							AddAction aa = new AddAction(Host, newConnection, -1, false, true);
							Host.PerformAction(aa, true, false, true);
						}
					}
					finally
					{
						Host.EndCompoundAction();
						EndUpdate(true);
					}
				}
				break;

				case PinDirection.Output:
				{
					try
					{
						BeginUpdate(true);
						Host.BeginCompoundAction();

						GfxCell connectedGfxCell = GetCellForItem(selectedPin.Id);
						Debug.Assert(connectedGfxCell != null);
						// Places the assignment 2 grid units right of the pin cell and aligned to
						// its top; for Right 120 and GridSize 10, x = 140.
						Point mousePos = new Point(connectedGfxCell.AbsoluteBounds.Right + 2 * GridSize, connectedGfxCell.AbsoluteBounds.Top);
						
						Point newCall = Control.PointToControl(mousePos);

						long? conId = InsertNewObject(ItemType.AssignmentOutput, newCall, out textStart, stText);
						if (conId.HasValue)
						{
							call = Host.ImplementationObject.Find(conId.Value) as ICFCElement;
							Debug.Assert(call != null);
							Debug.Assert(call.Inputs.Count == 1);

							ICFCPin callPin = call.Inputs[0] as ICFCPin;
							Debug.Assert(callPin != null);

							ICFCConnection newConnection = APEnvironment.CreateCFCConnection();
							Debug.Assert(newConnection != null);

							// Here the selected output is the source and the new element's only
							// input is the destination, the reverse of the input branch.
							newConnection.SourcePin = selectedPin;
							newConnection.DestinationPin = callPin;

							Invalidate(selectedPin.Id);
							Invalidate(callPin.Id);

							AddAction aa = new AddAction(Host, newConnection, -1, false, true);
							Host.PerformAction(aa, true, false, true);
						}
					}
					finally
					{
						Host.EndCompoundAction();
						// Scroll values are restored before EndUpdate, so the view stays where it
						// was despite the insertion.
						Control.HorizontalScroll.Value = iOldHorz;
						Control.VerticalScroll.Value = iOldVert;
						EndUpdate(true);
					}
				}
				break;
			}

			if (call != null)
			{
				BeginUpdate(false);
				// When the pin's owning element belongs to a group, the new element gets the same
				// group id; both must implement ICFCItem5.
				if (selectedPin.OwningList.Owner is ICFCItem5 && ((ICFCItem5)selectedPin.OwningList.Owner).IsPartOfAGroup
					&& call is ICFCItem5)
				{
					((ICFCItem5)call).ElementGroupId = ((ICFCItem5)selectedPin.OwningList.Owner).ElementGroupId;
				}

				// Selects, focuses and scrolls to the new element inside its own
				// BeginUpdate(false)/EndUpdate(false) pair.
				GfxCell cell = GetCellForItem(call.Id);
				Debug.Assert(cell != null);

				cell.Selected = true;
				cell.Focus();
				Control.EnsureVisible(cell);
				EndUpdate(false);
			}

			// textStart comes from InsertNewObject; editing starts only when a key was given.
			if (textStart != null && key != null)
			{
				CFCTextCell cell = GetCellForItem(textStart.Id) as CFCTextCell;
				Debug.Assert(cell != null);

				if (cell is CFCSynEdTextCell)
				{
					// A space opens the editor without inserting the character, and any other key
					// is passed on as the first input.
					if (key == ' ')
					{
						((CFCSynEdTextCell)cell).BeginEdit();
					}
					else
					{
						((CFCSynEdTextCell)cell).BeginEdit(key.Value);
					}
				}
				else
				{
					cell.BeginEdit(key.Value);
				}
			}
		}

		private bool IsDroppedIn2ndEditor()
		{
			// The drop counts as coming from another editor when a drag origin GUID is recorded
			// and it differs from this host's object GUID; an empty GUID means no origin and gives
			// false.
			bool bIn2ndEditor = false;
			if (DragAndDropHelper.Singleton.DnDBeginDragObjectGuid != Guid.Empty
				&& DragAndDropHelper.Singleton.DnDBeginDragObjectGuid != Host.ObjectGuid)
			{
				bIn2ndEditor = true;
			}
			return bIn2ndEditor;
		}

		private void OnDragDrop(object sender, DragEventArgs e)
		{
			if (!Host.AttemptToModify())
			{
				return;
			}

			bool bIn2ndEditor = IsDroppedIn2ndEditor();

			// Screen point to client point to canvas point; both canvas points come from the same
			// conversion, but only pointCanvas is snapped to the grid, and pin rearrangement uses
			// the unsnapped one.
			Point pointScreen = new Point(e.X, e.Y);
			Point pointControl = Control.PointToClient(pointScreen);
			Point pointCanvasNoGrid = Control.PointToCanvas(pointControl);
			Point pointCanvas = Control.PointToCanvas(pointControl);

			pointCanvas = SnapToGrid(pointCanvas);
			// Toolbox items are checked first; the other branches also require a matching drag
			// effect, and a drop that matches none of them is ignored.
			ItemType kindOf = Host.ToolBoxItemFromDataObject(e.Data);
			if (kindOf != ItemType.NONE)
			{
				DragDropProcessFromToolBox(kindOf, pointCanvas, pointControl, e);
			}
			else if (e.Data.GetDataPresent(typeof(LList<GfxCell>)) && e.Effect == DragDropEffects.Move)
			{
				DragDropProcessGfxCells(bIn2ndEditor, pointCanvas, pointCanvasNoGrid, pointScreen, e);
			}
			else if (e.Data.GetDataPresent(typeof(CFCPinCell)))
			{
				DragDropProcessPinCells(bIn2ndEditor, pointCanvas, pointControl, e);
			}
			else if (e.Data.GetDataPresent("AP_EditorSelectionData") && e.Effect == DragDropEffects.Copy)
			{
				DragDropProcessDeclarationData(pointCanvas, pointScreen, pointControl, e.Data);
			}
			else if (e.Data.GetDataPresent("NavigatorDragData") && e.Effect == DragDropEffects.Copy)
			{
				DragDropProcessNavigatorData(pointCanvas, pointControl, e.Data);
			}
			else if (e.Data.GetDataPresent(typeof(string)) && e.Effect == DragDropEffects.Copy)
			{
				DragDropProcessStringData(pointCanvas, pointControl, e.Data);
			}
		}
		#endregion

		#region DragDrop methods

		private void DragDropSubProcessFromToolBoxControlPoint(Point pointCanvas)
		{
			// Control points exist only in a routing implementation; without any routing path the
			// user is told to fill the routing table first and nothing is created.
			ICFCRoutingImplementationObject impl = Host.GetReducedImplementationObject(false) as ICFCRoutingImplementationObject;
			if (impl != null)
			{
				if (impl.RoutingPaths.Count == 0)
				{
					APEnvironment.MessageService.Information(Strings.FillTheRoutingTableFirst_Text, "CFCEditorInfoToFillRoutingTableFirstTime");
					return;
				}

				// A control point is created only on a grid cell crossed by at least one
				// connection and not on a joint; the affected connection is then selected.
				Point pointGrid = PixelToGrid(pointCanvas);
				IEnumerable<long> connectionIds = _routingTable.GetConnectionIds(pointGrid.X, pointGrid.Y);
				if (connectionIds.Count() > 0 && !_routingTable.IsJoint(pointGrid.X, pointGrid.Y))
				{
					CreateControlpointAction action = new CreateControlpointAction(Host, impl, connectionIds, pointGrid);
					Host.PerformAction(action, true, false, true);
					SelectConnection(pointGrid);
				}
			}
		}

		private void DragDropProcessFromToolBox(ItemType kindOf, Point pointCanvas, Point pointControl, DragEventArgs e)
		{
			if (kindOf == ItemType.CONTROLPOINT)
			{
				DragDropSubProcessFromToolBoxControlPoint(pointCanvas);
			}
			else
			{
				ICFCText textCell;
				long? id;

				id = null;
				if (kindOf == ItemType.CUSTOM)
				{
					// For custom items, the data object's first format name is used as the key to
					// fetch the toolbox item.
					string objectGuid = e.Data.GetFormats().GetValue(0).ToString();

					ICFCCustomToolBoxItem customToolBoxItem = e.Data.GetData(objectGuid) as ICFCCustomToolBoxItem;
					if (customToolBoxItem != null)
					{
						id = InsertNewCustomObject(customToolBoxItem, pointControl, out textCell);
					}
				}
				else
				{
					id = InsertNewObject(kindOf, pointControl, out textCell);
				}

				// A null id means nothing was inserted, so nothing is selected.
				if (id != null)
				{
					// Select newly inserted CFCCell and TextCell -> scroll into view
					SelectAndFocusNewlyInsertedId(id.Value);
				}
			}
			// The pointer tool is selected again after every toolbox drop, including control
			// points and failed inserts.
			Host.SelectPointerTool(false);
		}

		private void DragDropProcessGfxCells(bool bIn2ndEditor, Point pointCanvas, Point pointCanvasNoGrid, Point pointScreen, DragEventArgs e)
		{
			// The dragged cells are proxies; an empty list or a first cell that is not a proxy
			// ends the drop, and the first proxy's PinRearrangement flag decides the mode for the
			// whole drop.
			LList<GfxCell> danglingList = (LList<GfxCell>)e.Data.GetData(typeof(LList<GfxCell>));
			Debug.Assert(danglingList != null);
			if (danglingList.Count < 1)
				return;

			CFCProxyCell cellFirst = danglingList[0] as CFCProxyCell;
			if (cellFirst == null)
				return;
			if (!cellFirst.PinRearrangement)
			{
				// move cell(s) from proxy on canvas
				DragDropSubProcessGfxCellsMoveCellsOnCanvas(danglingList, pointCanvas, pointScreen);
			}
			else
			{
				// do not rearrange when dropped in a second editor
				if (!bIn2ndEditor)
				{
					// rearrange pin positions in element box
					DragDropSubProcessGfxCellsPinRearrangement(cellFirst, pointCanvasNoGrid);
				}
			}
		} 

		/// <summary>
		/// Drag and Drop is only be used inside one collaborative editor instance of a CFC POU
		/// </summary>
		/// <param name="danglingList"></param>
		/// <param name="pointCanvas"></param>
		/// <param name="pointScreen"></param>
		private void DragDropSubProcessGfxCellsMoveCellsOnCanvas(LList<GfxCell> danglingList, Point pointCanvas, Point pointScreen)
		{
			// Move distance in grid units: proxy offset plus drop point minus the real cell
			// position, integer-divided. With proxy Left 0, drop X 120, cell Left 40 and GridSize
			// 10, (0 + 120 - 40) / 10 = 8.
			Point moveDist = new Point((danglingList[0].Left + pointCanvas.X - ((CFCProxyCell)danglingList[0]).Cell.Left) / GridSize,
				(danglingList[0].Top + pointCanvas.Y - ((CFCProxyCell)danglingList[0]).Cell.Top) / GridSize);
		
			// only move horizontal: snap to x coordinate of mouse
			if (DragAndDropHelper.Singleton.DnDSnapToX)
			{
				// Zeroing X leaves only the vertical part of the move.
				moveDist.X = 0; // Snap to x-Coordinate
			}

			// Every list entry is cast to CFCProxyCell; the ids are those of the real cells behind
			// the proxies.
			long[] danglingItemIDs = Array.ConvertAll(danglingList.ToArray(), cell => ((CFCProxyCell)cell).Cell.ItemId);

			// Both drag origin and drop target GUIDs are passed so that OnMoved can tell a move
			// within one editor from one across editors.
			DragAndDropHelper.Singleton.DnDEndDragObjectGuid = Host.ObjectGuid;
			CFCItemsMovedEventArgs movedEventArgs = new CFCItemsMovedEventArgs(DragAndDropHelper.Singleton.DnDBeginDragObjectGuid, DragAndDropHelper.Singleton.DnDEndDragObjectGuid, danglingItemIDs, moveDist, pointScreen);
			OnMoved(this, movedEventArgs);
		}

		/// <summary>
		/// rearrange/move in/out pin
		/// only one pin can be moved by one d&d
		/// </summary>
		/// <param name="proxy"></param>
		/// <param name="pointCanvasNoGrid"></param>
		private void DragDropSubProcessGfxCellsPinRearrangement(CFCProxyCell proxy, Point pointCanvasNoGrid)
		{
			Debug.Assert(proxy != null);
			CFCBoxElementCell parentBox = proxy.Cell.Parent as CFCBoxElementCell;
			long idTargetText = -1;
			bool moveToBottomOut = false;
			bool moveToBottomInOut = false;

			if (parentBox == null)
			{
				return;
			}

			long idParentBox = parentBox.ItemId;

			ICFCElement element = Host.ImplementationObject.Find(idParentBox) as ICFCElement;
			if (element == null)
			{
				return;
			}

			// The index into Texts classifies the pin: below Inputs.Count it is an input, and
			// below Inputs.Count + Outputs.Count it is an output; IndexOf gives -1 when the text
			// is not found.
			int indexDraggedPin = element.Texts.IndexOf(proxy.Cell.ItemId);

			// The hit rectangle is relative to the box, two pin widths wide centred on the drop x,
			// and half a pin high downward. Drop (150,80), box at (100,50) and a 40x20 pin give
			// (10, 30, 80, 10).
			Rectangle testRect = new Rectangle(pointCanvasNoGrid.X - parentBox.Location.X - proxy.Cell.Size.Width,
				pointCanvasNoGrid.Y - parentBox.Location.Y,
				proxy.Cell.Size.Width * 2,
				proxy.Cell.Size.Height / 2);

			CFCSynEdTextCell targetCell = DragDropSubProcessGfxCellsPinRearrangementGetTargetCell(parentBox, element,
				testRect, indexDraggedPin);

			if (targetCell != null)
			{
				idTargetText = targetCell.ItemId;
			}
			else
			{
				// 2. move to bottom
				if (pointCanvasNoGrid.Y >= parentBox.Location.Y + parentBox.Height)
				{
					if (pointCanvasNoGrid.Y < parentBox.Location.Y + parentBox.Height + proxy.Cell.Height)
					{
						if (indexDraggedPin < element.Inputs.Count)
						{
							moveToBottomInOut = true;
						}
						else if (indexDraggedPin < element.Inputs.Count + element.Outputs.Count && element.Inputs.Count <= indexDraggedPin)
						{
							moveToBottomOut = true;
						}
					}
				}
			}

			long idMovedPin;
			// idTargetText stays -1 when no target was found; the id of the moved pin is returned
			// for reselecting it.
			MoveInputOrOutputOfComplexElement(idParentBox, proxy.Cell.ItemId, idTargetText,
				moveToBottomInOut, moveToBottomOut, out idMovedPin);

			Control.DeselectAll();

			// Clears the start and end points of the pin rearrangement drag.
			_dndRearrangeBoxPinsStart = Point.Empty;
			_dndRearrangeBoxPinsEnd = Point.Empty;

			// select moved pin
			GfxCell movedCell = GetCellForItem(idMovedPin);
			// The moved pin is selected and focused only if its cell exists; the control then
			// takes focus back.
			if (movedCell != null)
			{
				movedCell.Selected = true;
				Control.EnsureVisible(movedCell);
				movedCell.Focus();
				Control.Focus();
			}
		}

		/// <summary>
		/// rearrange/move in/out pin
		/// only one pin can be moved by one d&d
		/// returns target text cell, or null if target is the bottom of the body (no pins at all or move to bottom) or target is invalid
		/// </summary>
		/// <param name="parentBox"></param>
		/// <param name="element"></param>
		/// <param name="testRect"></param>
		/// <param name="draggedPositionInList"></param>
		/// <returns></returns>
		private CFCSynEdTextCell DragDropSubProcessGfxCellsPinRearrangementGetTargetCell(CFCBoxElementCell parentBox,
																						ICFCElement element, Rectangle testRect, int draggedPositionInList)
		{
			CFCSynEdTextCell cellTarget = null;
			int indexTargetText = -1;
			Rectangle rectTarget;

			// get target cell
			foreach (GfxCell cell in parentBox.Cells)
			{
				CFCSynEdTextCell targetCell = cell as CFCSynEdTextCell;

				if (targetCell == null)
					continue;

				rectTarget = targetCell.Bounds;

				if (!rectTarget.IntersectsWith(testRect))
					continue;

				// can only move to each other: inputs to inputs and outputs to outputs
				indexTargetText = element.Texts.IndexOf(targetCell.ItemId);
				if (DragDropSubProcessGfxCellsPinRearrangementCheckInputAndOutputs(element,
					draggedPositionInList, indexTargetText))
				{
					cellTarget = targetCell;
					break;
				}
			}

			return cellTarget;
		}

		/// <summary>
		/// only can move to each other: inputs to inputs and outputs to outputs
		/// </summary>
		/// <param name="element"></param>
		/// <param name="draggedPositionInList"></param>
		/// <param name="targetPositionInList"></param>
		/// <returns></returns>
		private bool DragDropSubProcessGfxCellsPinRearrangementCheckInputAndOutputs(ICFCElement element,
																					int draggedPositionInList, int targetPositionInList)
		{
			// -1 is what IndexOf returns when a text is not found, so either missing text rules
			// out the move.
			if (draggedPositionInList == -1 || targetPositionInList == -1)
			{
				return false;
			}

			// input to input
			if (draggedPositionInList < element.Inputs.Count && targetPositionInList < element.Inputs.Count)
			{
				return true;
			}

			// output to output
			if (draggedPositionInList < (element.Inputs.Count + element.Outputs.Count) &&
				targetPositionInList < (element.Inputs.Count + element.Outputs.Count) &&
				element.Inputs.Count <= draggedPositionInList &&
				element.Inputs.Count <= targetPositionInList)
			{
				return true;
			}

			return false;
		}

		private void DragDropProcessPinCells(bool bIn2ndEditor, Point pointCanvas, Point pointControl, DragEventArgs e)
		{
			// Move re-routes the existing connections to the target pin and Link creates a new
			// connection; any other effect is ignored.
			if (e.Effect == DragDropEffects.Move)
			{
				DragDropSubProcessMovePinCells(pointCanvas, e);
			}
			else if (e.Effect == DragDropEffects.Link)
			{
				DragDropSubProcessLinkPinCells(bIn2ndEditor, pointCanvas, pointControl, e);
			}
		}

		private void DragDropSubProcessMovePinCells(Point pointCanvas, DragEventArgs e)
		{
			CFCPinCell dragCell = (CFCPinCell)e.Data.GetData(typeof(CFCPinCell));
			Debug.Assert(dragCell != null);

			// Source (pin to drag)
			ICFCPin dragPin = Host.ImplementationObject.Find(dragCell.ItemId) as ICFCPin;
			Debug.Assert(dragPin != null);

			// Target (pin to drop on)
			CFCCell targetCell = Control.GetCellAt(pointCanvas) as CFCCell;

			ICFCPin secondPin = null;
			if (targetCell is CFCPinCell)
			{
				secondPin = Host.ImplementationObject.Find(targetCell.ItemId) as ICFCPin;
			}
			else if (targetCell is CFCSynEdTextCell)
			{
				ICFCItem item = Host.ImplementationObject.Find(((CFCSynEdTextCell)targetCell).ItemId);
				if (item is ICFCText)
				{
					secondPin = Common.GetPinForText(item as ICFCText);
				}
			}

			// got pins
			if (secondPin != null)
			{
				DragDropSubProcessMovePinCellsExecuteActions(dragPin, secondPin);
			}
		}

		private void DragDropSubProcessMovePinCellsExecuteActions(ICFCPin dragPin, ICFCPin secondPin)
		{
			ICFCPin newSrcPin = null;
			List<Tuple<ICFCPin, ICFCPin>> connectionsToConnect = new List<Tuple<ICFCPin, ICFCPin>>(); // we can't connect directly after deleting connctions, we have to wait until all connections are deleted

			Host.BeginCompoundAction();
			foreach (ICFCConnection con in Common.GetAssociatedConnections(Host.ImplementationObject, dragPin, false))
			{
				// For an input, only the connection ending at the dragged pin is removed and its
				// source is remembered for the target pin. For an output, every connection leaving
				// the pin is removed and re-created from the target pin to the same destination.
				if (dragPin.Direction == PinDirection.Input ||
					dragPin.Direction == PinDirection.IN_OPTIONAL)
				{
					if (con.DestinationPinId == dragPin.Id)
					{
						newSrcPin = con.SourcePin;

						// store connection informations
						connectionsToConnect.Add(new Tuple<ICFCPin, ICFCPin>(newSrcPin, secondPin));

						RemoveAction ra = new RemoveAction(Host, new long[] { con.Id }, true, false);
						Host.PerformAction(ra, true, true, true);

						// Just one connection per pin allowed
						break;
					}
				}
				else if (dragPin.Direction == PinDirection.Output)
				{
					if (con.SourcePinId == dragPin.Id)
					{
						newSrcPin = secondPin;

						// store connection informations
						connectionsToConnect.Add(new Tuple<ICFCPin, ICFCPin>(newSrcPin, con.DestinationPin));

						RemoveAction ra = new RemoveAction(Host, new long[] { con.Id }, true, false);
						Host.PerformAction(ra, true, true, true);
					}
				}
			}

			// Reconnections run after all removals and inside the same compound action, so the
			// whole re-routing is one action.
			foreach (Tuple<ICFCPin, ICFCPin> connectionInformation in connectionsToConnect)
			{
				CFCConnectedEventArgs connArgs = new CFCConnectedEventArgs(connectionInformation.Item1, connectionInformation.Item2);
				OnConnected(this, connArgs);
			}

			Host.EndCompoundAction();
		}

		private void DragDropSubProcessLinkPinCells(bool bIn2ndEditor, Point pointCanvas, Point pointControl, DragEventArgs e)
		{
			CFCPinCell firstCell = (CFCPinCell)e.Data.GetData(typeof(CFCPinCell));
			Debug.Assert(firstCell != null);

			ICFCPin firstPin = Host.ImplementationObject.Find(firstCell.ItemId) as ICFCPin;
			CFCCell secondCell = Control.GetCellAt(pointCanvas) as CFCCell;

			ICFCPin secondPin = null;

			// A link dropped into a second editor creates no connection; it selects the target
			// cell, runs the routed connection marking and erases the rubber-band line.
			if (bIn2ndEditor)
			{
				// select the target cell and mark connections to this pin
				Debug.Assert(secondCell != null);
				secondCell.Selected = true;
				Host.PerformActions(RoutedConnectionMarkExecutor, true, false);
				Control.EraseRubberbandLine();
				return;
			}

			if (firstPin == null)
				return;

			// The second pin is resolved by the kind of cell under the drop point; an empty spot
			// creates a connection to the margin.
			if (secondCell is CFCPinCell)
			{
				secondPin = Host.ImplementationObject.Find(secondCell.ItemId) as ICFCPin;
			}
			else if (secondCell is CFCBasicElementCell)
			{
				DragDropSubProcessLinkPinCellsToBasicElement(firstPin, secondCell, ref secondPin);
			}
			else if (secondCell is CFCSynEdTextCell)
			{
				DragDropSubProcessLinkPinCellsToSynEdTextCell(secondCell, ref secondPin);
			}
			// created a connection to margin
			else if (secondCell == null)
			{
				DragDropSubProcessLinkPinCellsToMargin(firstPin, pointControl, ref secondPin);
			}

			// one pin missing
			Debug.Assert(secondPin != null);

			CFCConnectedEventArgs eventArgs;
			// An output pin is always the connection's source; otherwise the dragged pin is the
			// destination.
			if (firstPin.Direction == PinDirection.Output)
			{
				eventArgs = new CFCConnectedEventArgs(firstPin, secondPin);
			}
			else
			{
				eventArgs = new CFCConnectedEventArgs(secondPin, firstPin);
			}

			// create and perform connection
			OnConnected(this, eventArgs);
		}

		private void DragDropSubProcessLinkPinCellsToBasicElement(ICFCPin firstPin, CFCCell secondCell, ref ICFCPin secondPin)
		{
			Debug.Assert(firstPin != null);
			ICFCElement element = Host.ImplementationObject.Find(secondCell.ItemId) as ICFCElement;
			Debug.Assert(element != null);

			// direction: it's the easiest to connect an output to a call's input -> get the first free input of the call (Since we filter away drops to foreign edit controls, all values are set)
			if (firstPin.Direction == PinDirection.Output)
			{
				// An output dropped on an element goes to its first free input. If none is free
				// and the element is a function block below MaxInputPinCount, an input is added at
				// the end first: with 3 inputs and a maximum of 4, 3 + 1 <= 4 adds input 3.
				// Otherwise secondPin stays null.
				secondPin = Common.GetFreeInput(Host.ImplementationObject, element);

				// if not free: may we add input to call?
				if (secondPin == null)
				{
					ICFCElement call = Host.ImplementationObject.Find(((CFCBoxElementCell)secondCell).ItemId) as ICFCElement;

					if (call.KindOfCall == KindOfCall.FUNCTION_BLOCK 
						&& call.Inputs.Count + 1 <= call.MaxInputPinCount)
					{
						AddInputToComplexElement(call.Id, call.Inputs.Count, false, true, true);
						secondPin = Common.GetFreeInput(Host.ImplementationObject, call);

						return;
					}
				}
			}
			else
			{
				// direction: connect an input to a call's output -> get the first free output of the call
				secondPin = Common.GetFreeOutput(Host.ImplementationObject, element);
			}
		}

		private void DragDropSubProcessLinkPinCellsToSynEdTextCell(CFCCell secondCell, ref ICFCPin secondPin)
		{
			// A text cell stands for its pin, so the pin belonging to the text becomes the
			// connection's other end.
			ICFCItem item = Host.ImplementationObject.Find(((CFCSynEdTextCell)secondCell).ItemId);
			if (item is ICFCText)
			{
				secondPin = Common.GetPinForText(item as ICFCText);
			}
		}
		#endregion
	}
}
