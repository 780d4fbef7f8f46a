/*
 * Handles what happens after items are dragged in a CFC editor, keeps the inline monitoring area
 * matched to the visible view, releases the adapter's resources, and supplies page, sheet and
 * execution-order data to dialogs. OnMoved picks one of three paths for a finished move. Items can
 * be copied in from another editor, inserted into a connection line, or moved in place with a
 * MoveAction. After any of these, elements lying in page margins are snapped and auto-connections
 * are offered. The code works through the shared Host, Control, DragAndDropHelper.Singleton and
 * OptionsHelper.AutoConnect, and most model changes go through Host.PerformAction inside compound
 * actions, so one user move can be undone as a unit.
 */
namespace PELTELOR.ElreVia.CFCEditor
{
	using System;
	using System.Diagnostics;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using System.Linq;
	using System.Windows.Forms;

	using PELTELOR.ElreVia.Controls.Controls;
	using PELTELOR.ElreVia.CFCObject;
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.LanguageModel;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.Core.Options;
	using PELTELOR.ElreVia.Breakpoints;
	using PELTELOR.ElreVia.Utilities;
	using PELTELOR.ElreVia.ControlsContrib.CommandBar;
	using PELTELOR.ElreVia.Online;
	using PELTELOR.ElreVia.Commands;

	internal partial class GfxEdAdapter : ICFCViewModel, IDisposable, ICFCRoutedViewModel
	{
		#region Initialization

		private void OnDragOver(object sender, DragEventArgs e)
		{
			// The drop effect is recomputed on every DragOver, so the cursor follows whatever lies
			// under the pointer.
			SetDragDropEffects(e);
		}

		/// <summary>
		/// Handles Scroll event of the contained control.
		/// </summary>
		/// <param name="sender">Sender object.</param>
		/// <param name="e">Event handler arguments.</param>
		private void OnScroll(object sender, ScrollEventArgs e)
		{
			// Scrolling changes which grid cells are visible, so the monitoring area is
			// recomputed.
			AdjustMonitoringArea();
		}

		/// <summary>
		/// Handles size changes of the contained control.
		/// </summary>
		/// <param name="sender">Sender object.</param>
		/// <param name="e">Event data.</param>
		private void OnSizeChanged(object sender, EventArgs e)
		{
			AdjustMonitoringArea();
		}
		
		/// <summary>
		/// Adjust the monitoring area to the current visible area
		/// </summary>
		private void AdjustMonitoringArea()
		{
			if (InlineMonitoring != null)
			{
				// The rectangle is in grid cells, not pixels. The cell size in pixels is
				// GridSize*ZoomFactor truncated to int. DisplayRectangle.X is negative when
				// scrolled, so negating it gives the scroll offset. The -1 and +2 add one cell of
				// margin on each side for partly visible cells. Example: GridSize 10, zoom 1.5
				// gives 15 px cells; DisplayRectangle.X = -300 gives left 300/15-1 = 19; Width 600
				// gives 600/15+2 = 42 cells.
				Rectangle monitoringArea = new Rectangle( 
					-Control.DisplayRectangle.X / (int) (GridSize * Control.ZoomFactor) - 1,
					-Control.DisplayRectangle.Y / (int) (GridSize * Control.ZoomFactor) - 1,
					Control.Width / (int) (GridSize * Control.ZoomFactor) + 2,
					Control.Height / (int) (GridSize * Control.ZoomFactor) + 2
					);
				InlineMonitoring.SetMonitoringArea(monitoringArea);
				// Repaints so monitoring values are drawn for the new area.
				Control.Invalidate();
			}
		}

		#endregion

		#region Item movement

		/// <summary>
		/// The branches are exclusive. Differing source and destination GUIDs mean the items came
		/// from another editor. Otherwise connection-line insertion is tried first, and only if it
		/// declines is a plain MoveAction by e.Offset performed. Margin snapping and auto-connect
		/// run after every branch.
		/// </summary>
		internal void OnMoved(object sender, CFCItemsMovedEventArgs e)
		{
			if (e.GuidSourceObj != e.GuidDestObj)
			{
				MovedToOtherEditor(e);
			}
			else if (!MovedToConnectionLine(e))
			{
				Host.PerformAction(new MoveAction(Host, e.ItemIds, e.Offset), true, false, true);
			}
			
			MovedPostProcessForPages(e);
			MovedAutoconnect(e);
		}
		
		/// <summary>
		/// Clones the dragged items and the relevant connections from the source editor's
		/// implementation object. It inserts the clones here within one compound action, remapping
		/// pin ids that change on insertion, and then selects the copies. The source editor's model
		/// is not modified by this method.
		/// </summary>
		private void MovedToOtherEditor(CFCItemsMovedEventArgs e)
		{
			//We need fo find the implementation object of the "foreign"
			//Editor. We can get the "foreign" Editor from the "global"
			//DragAndDropHelper object.
			//Then we can get the ICFCImplementationObject of it via the Host.
			//Other editors sharing the same IEditorHost would also be possible this way.
			ICFCImplementationObject implObj = Host.GetImplementationObjectFromEditor(
				DragAndDropHelper.Singleton.DnDSourceHost as IEditor); //this is the editor this item was dragged away from
			// Filled in parallel with e.ItemIds, so cloneItems[i] is the copy of e.ItemIds[i].
			ICFCItem[] cloneItems = new ICFCItem[e.ItemIds.Length];
			
			this.Control.Focus();
			try
			{
				LList<ICFCConnection> allConnections = new LList<ICFCConnection>();
				LList<ICFCConnection> sourceConnections = new LList<ICFCConnection>();

				for (int i = 0; i < e.ItemIds.Length; i++)
				{
					ICFCItem item = implObj.Find(e.ItemIds[i]);

					//if this fails, then the item wasn't found in the source editor implementation object
					Debug.Assert(item != null);
					
					// For a dragged element, a connection is kept only when both of its ends lie
					// on dragged elements, which may be this same element. Pin ownership is tested
					// by comparing the pin's OwningList reference with the element's Inputs or
					// Outputs list.
					if (item is ICFCElement)
					{
						ICFCElement element = item as ICFCElement;
						//find the connections
						foreach (ICFCItem sourceItem in implObj.Items)
						{
							ICFCConnection conn = sourceItem as ICFCConnection;
							if (conn != null)
							{
								Debug.Assert(conn.SourcePin != null);
								Debug.Assert(conn.DestinationPin != null);
								
								bool connectionBelongsToDraggedItem = false;
								// Source end is on this element, so the destination end is
								// searched for among the dragged elements.
								if (conn.SourcePin.OwningList == element.Outputs
								    || conn.SourcePin.OwningList == element.Inputs)
								{
									foreach (long itemId in e.ItemIds)
									{
										ICFCItem enumObj = implObj.Find(itemId);
										if (enumObj is ICFCElement)
										{
											ICFCElement enumElem = enumObj as ICFCElement;
											if (conn.DestinationPin.OwningList == enumElem.Outputs ||
											    conn.DestinationPin.OwningList == enumElem.Inputs)
											{
												connectionBelongsToDraggedItem = true;
												break;
											}
										}
									}
								}
								else if (conn.DestinationPin.OwningList == element.Outputs ||
								         conn.DestinationPin.OwningList == element.Inputs)
								{
									foreach (long itemId in e.ItemIds)
									{
										ICFCItem enumObj = implObj.Find(itemId);
									
										//test if the other end is within the selection, then we do not store it here
										if (enumObj is ICFCElement)
										{
											ICFCElement enumElem = enumObj as ICFCElement;
											if (conn.SourcePin.OwningList == enumElem.Outputs ||
											    conn.SourcePin.OwningList == enumElem.Inputs)
											{
												connectionBelongsToDraggedItem = true;
												break;
											}
										}
									}
								}

								if (connectionBelongsToDraggedItem)
								{
									ICloneable iClone = conn;
									// The originals are tracked separately, so a connection
									// reached from both of its elements is cloned only once.
									if (!sourceConnections.Contains(conn))
									{
										sourceConnections.Add(conn);
										allConnections.Add(iClone.Clone() as ICFCConnection);
									}
								}
							}
						}
					}
					else if (item is ICFCPin)
					{
						// For a dragged pin, every connection touching it is cloned, whether or
						// not its other end was dragged. There is no duplicate check on this path.
						ICFCPin pin = item as ICFCPin;

						//find the connections
						foreach (ICFCItem sourceItem in implObj.Items)
						{
							ICFCConnection conn = sourceItem as ICFCConnection;
							if (conn != null)
							{
								if (conn.SourcePin == pin || conn.DestinationPin == pin)
								{
									ICloneable iClone = conn;
									allConnections.Add(iClone.Clone() as ICFCConnection );
								}
							}
						}
					}
					
					// The clone still carries the source editor's ids, which serve as temporary
					// ids until insertion.
					ICloneable clone = item;
					cloneItems[i] = clone.Clone() as ICFCItem;
				}
	
				// Paired with EndCompoundAction and EndUpdate in the finally block, so all inserts
				// form one undo step even if an insert throws.
				BeginUpdate(true);
				Host.BeginCompoundAction();

				if (Host.AttemptToModify())
				{
					// Holds only pins whose id changed on insertion; unchanged ids resolve to
					// themselves in the lookups further down.
					LDictionary<long, long> id2NewId = new LDictionary<long, long>();	// maps temporary Id to new Id
					
					//move the clones by the offset passed in the e parameter
					foreach (ICFCItem item in cloneItems)
					{
						// Example: a clone at (4,7) with offset (10,-2) ends up at (14,5); the
						// size is kept.
						item.Bounds = new Rectangle(item.Bounds.X + e.Offset.X,
						                            item.Bounds.Y + e.Offset.Y,
						                            item.Bounds.Width, item.Bounds.Height);
					}
					
					//create new element, pins and texts
					foreach (ICFCItem item in cloneItems)
					{
						// Only element clones are inserted in this loop; other cloned items were
						// only offset above.
						if (item is ICFCElement)
						{
							ICFCElement newElem = (ICFCElement) item;
							// Pin ids are recorded before insertion in inputs-then-outputs order,
							// because TopologicalInsertAction may assign new ids. Comparing
							// afterwards builds the mapping. Example: an input pin with id 100
							// that becomes 250 gives id2NewId[100] = 250.
							long[] tempIds = new long[newElem.Inputs.Count + newElem.Outputs.Count];
							for (int i = 0; i < newElem.Inputs.Count; i++)
							{
								tempIds[i] = newElem.Inputs[i].Id;
							}

							for (int i = 0; i < newElem.Outputs.Count; i++)
							{
								tempIds[i + newElem.Inputs.Count] = newElem.Outputs[i].Id;
							}

							Host.PerformAction(new TopologicalInsertAction(Host, newElem, true, false), true, false, true);
							
							for (int i = 0; i < newElem.Inputs.Count; i++)
							{
								if (newElem.Inputs[i].Id != tempIds[i])
								{
									id2NewId[tempIds[i]] = newElem.Inputs[i].Id;
								}
							}
							
							for (int i = 0; i < newElem.Outputs.Count; i++)
							{
								if (newElem.Outputs[i].Id != tempIds[i + newElem.Inputs.Count])
								{
									id2NewId[tempIds[i + newElem.Inputs.Count]] = newElem.Outputs[i].Id;
								}
							}
						}
					}
					
					//create the connections
					foreach (ICFCConnection conn in allConnections)
					{
						// The cloned connection still holds source-editor pin ids. They are mapped
						// through id2NewId and then looked up in this editor's model.
						long tempSourceId = conn.SourcePinId;
						long tempDestId = conn.DestinationPinId;
						long sourceId = id2NewId.ContainsKey(tempSourceId) ? id2NewId[tempSourceId] : tempSourceId;
						long destId = id2NewId.ContainsKey(tempDestId) ? id2NewId[tempDestId] : tempDestId;
						ICFCPin sourcePin = Host.ImplementationObject.Find(sourceId) as ICFCPin;
						ICFCPin destPin = Host.ImplementationObject.Find(destId) as ICFCPin;
						
						// Connections whose other end was not dragged have no pin here.
						if (sourcePin == null || destPin == null)
							continue;
						
						// The pins are rebound before AddAction so the added connection refers to
						// pins owned by this editor.
						conn.SourcePin = sourcePin;
						conn.DestinationPin = destPin;

						Host.PerformAction(new AddAction(Host, conn, -1, true, true), true, false, true);
					}
				}
			}
			finally
			{
				Host.EndCompoundAction();
				EndUpdate(true);
			}
			
			// Runs after the compound action is closed. The copies are selected by their current
			// Id, which insertion may have changed.
			Control.SetDanglingCells(null, Point.Empty);
			DeselectAll();
			
			if (cloneItems != null)
			{
				long[] ids = new long[cloneItems.Length];
				for (int i = 0; i < cloneItems.Length; i++)
				{
					ids[i] = cloneItems[i].Id;
				}
				Select(ids, true);
			}
		}
			
		/// <summary>
		/// Handles drag and drop onto an existing connection line.
		/// </summary>
		/// <param name="e">Event data.</param>
		/// <returns>True if the drag and drop operation was actually
		/// performed by this method, false if MovedToConnectionLine wasn't
		/// applicable to the current situation.</returns>
		private bool MovedToConnectionLine(CFCItemsMovedEventArgs e)
		{
			// Only blocks can be inserted into a connection line 
			// (if it has the correct number of inputs/outputs)
			if ((e.ItemIds.Count() != 1) || (e.Target == System.Drawing.Point.Empty))
			{
				// The hint is cleared here as well, because this early return happens before the
				// try block whose finally also clears it.
				UpdateReplacementHint(Point.Empty, 0, null);
				return false;
			}
			
			try
			{
				long id = e.ItemIds[0];
				// The compound action is opened inside try, so the finally block closes it on
				// every exit, including the early return when no connection lies under the drop
				// point.
				Host.BeginCompoundAction();

				ICFCElement elem = Host.ImplementationObject.Find(id) as ICFCElement;

				// e.Target is in screen coordinates. It is converted to client pixels, then to
				// canvas pixels, snapped, and turned into a grid cell.
				Point clientPoint = Control.PointToClient(e.Target);
				Point canvasPoint = Control.PointToCanvas(clientPoint);
				// canvasPoint points to the position where the element is dragged to (in pixel coordinates)
				// --> find the connection line at this place

				// find the cell where the element is dragged over
				canvasPoint = SnapToGrid(canvasPoint);
				Point gridPoint = PixelToGrid(canvasPoint);
				ICFCPin sourcePin, destPin;
				// With no connection crossing that cell, false lets OnMoved fall back to a plain
				// move.
				if (!GetConnectionPinsAtGridPoint(gridPoint, out sourcePin, out destPin))
					return false;
				
				IIdentifierInfo[] identifierInfo;
				IIdentifierInfo instanceInfo = null;
				if (elem != null)
				{
					IPreCompileContext preCompileContext = Common.GetPrecompileContext(
						Host.ProjectHandle, Host.ObjectGuid );
					if (preCompileContext != null)
					{
						// The instance name is taken from the text that follows one text per input
						// and output. Example: 2 inputs and 1 output give Texts[3].
						int nInstanceNameIndex = elem.Inputs.Count + elem.Outputs.Count;
						ICFCText instanceText = elem.Texts[nInstanceNameIndex] as ICFCText;
						identifierInfo = preCompileContext.GetIdentifierInfo(Host.ObjectGuid, instanceText.Text);
						// Only the first identifier match is used. A missing precompile context or
						// no match leaves instanceInfo null, and the method then returns false.
						instanceInfo = identifierInfo != null && identifierInfo.Length > 0 ? identifierInfo[0] : null;
					}
					
					if (instanceInfo != null && TestInsertIntoConnection(instanceInfo, sourcePin, destPin))
					{
						// Rewiring and the MoveAction share the open compound action, so a single
						// undo reverts both.
						AdaptConnection(elem, sourcePin, destPin);
						
						Host.PerformAction(new MoveAction(Host, e.ItemIds, e.Offset), true, false, true);
						
						SelectAndFocusNewlyInsertedId(id);
					}
					else
						return false;
					return true;
				}
			}
			finally
			{
				UpdateReplacementHint(Point.Empty, 0, null);
				
				Host.EndCompoundAction();
			}
			// Reached when the found item is not an ICFCElement.
			return false;
		}

		/// <summary>
		/// Handles cut&paste and D&D situations where elements are moved into page margins,
		/// in order to snap them onto the margins rather than onto the grid as usual.
		/// </summary>
		private void MovedPostProcessForPages(CFCItemsMovedEventArgs e)
		{
			// since the view can not modify the model, we have to fake a modification attempt first
			if (Host.AttemptToModify())
			{
				// A left-margin element whose cell meets the left margin rectangle gets X = 1, and
				// continue skips the right-margin check. A right-margin element gets X =
				// (_pageSize.Width - _pageMarginWidth)/GridSize + 1. Example: width 800, margin 40
				// and GridSize 10 give X = 77.
				foreach(long id in e.ItemIds)
				{
					ICFCElement2 element = Host.ImplementationObject.Find(id) as ICFCElement2;
					if (element != null)
					{
						GfxCell cell = GetCellForItem(element.Id);
						if (element.PageArea == PageArea.LeftMargin)
						{
							if (GetMarginRect(element, PageArea.Left).IntersectsWith(cell.AbsoluteBounds))
							{
								element.Bounds = new Rectangle(1, element.Bounds.Y, element.Bounds.Width, element.Bounds.Height);
								ClearConnectionCaches();
								// Sets the flag on the shared helper so the drag-and-drop code
								// knows X was snapped to a margin.
								DragAndDropHelper.Singleton.DnDSnapToX = true;
								continue;
							}
						}
							
						if (element.PageArea == PageArea.RightMargin)
						{
							if (GetMarginRect(element, PageArea.Right).IntersectsWith(cell.AbsoluteBounds))
							{
								element.Bounds = new Rectangle((_pageSize.Width - _pageMarginWidth)/GridSize+1, element.Bounds.Y, element.Bounds.Width, element.Bounds.Height);
								ClearConnectionCaches();
								DragAndDropHelper.Singleton.DnDSnapToX = true;
							}
						}
					}
				}
			}
		}

		private void MovedAutoconnect(CFCItemsMovedEventArgs e)
		{
			// Stays false when the user declines the prompt or when the option is set to not move
			// connections.
			bool bCutAndPaste = false;
			if (!Host.AttemptToModify())
				return;
			
			// The visitor walks the reduced implementation object and collects candidate
			// connections into AutoConnections.
			AutoConnectVisitor visitor = new AutoConnectVisitor(this);
			Host.GetReducedImplementationObject(false).Accept(visitor);
			ICFCConnection[] autoConnections = visitor.AutoConnections;

			if (autoConnections != null && autoConnections.Length !=0)
			{
				int autoconnect = OptionsHelper.AutoConnect;
				// Option values: 0 asks the user, 1 adds the connections, and 2 only marks their
				// pins. Any other value is treated like 1.
				switch (autoconnect)
				{
					case 0: // first time: prompt
						bCutAndPaste = MovedAutoconnectProcessFirstTime();
						break;
					case 2: // don't move connections
						bCutAndPaste = MovedAutoconnectProcessDisabled(autoConnections);
						break;
					case 1: // move connections
					default:
						bCutAndPaste = true;
						break;
				}

				if (bCutAndPaste)
				{
                    try
                    {
                        // All candidate connections are added inside one compound action, so they
                        // undo together.
                        Host.BeginCompoundAction();
                        foreach (ICFCConnection cl in autoConnections)
                        {
                            Host.PerformAction(new AddAction(Host, cl , -1, false, true ), true, false, true );
                        }
                    }
                    finally
                    {
                        Host.EndCompoundAction();
                    }
				}
			}
			else
			{
				foreach (long id in e.ItemIds)
				{
					ICFCImplementationObject reducedImpl = Host.GetReducedImplementationObject(false);
					reducedImpl.Find(id);
				}
				
			}
		}
		
		/// <summary>
		/// For multi-selection, ask whether to enable the "cut and paste connection feature"
		/// </summary>
		/// <returns>Whether "cut and paste connection feature" should be enabled</returns>
		private bool MovedAutoconnectProcessFirstTime()
		{
			bool bRet;
			// The answer is stored in OptionsHelper.AutoConnect, 1 for Yes and 2 for No. The
			// prompt therefore appears only while the option is still 0. Yes is the default
			// choice.
			if (APEnvironment.MessageService.Prompt(
				Strings.PromptAutoConnect,
				PromptChoice.YesNo,
				PromptResult.Yes,
				"CFCEditorAutoConnectPrompt") == PromptResult.Yes)
			{
				bRet = true;
				OptionsHelper.AutoConnect = 1;
			}
			else
			{
				bRet = false;
				OptionsHelper.AutoConnect = 2;
			}
			return bRet;
		}

		/// <summary>
		/// In the "don't move connections" mode, no connection is added. Both pin cells of each
		/// candidate are marked PretendsToBeConnected instead, and the method always returns false.
		/// </summary>
		private bool MovedAutoconnectProcessDisabled(ICFCConnection[] autoConnections)
		{
			ICFCImplementationObject root = Host.GetReducedImplementationObject(false);
			foreach(ICFCConnection connection in autoConnections)
			{
				CFCPinCell pinCell = null;
				pinCell = GetCellForItem(connection.SourcePinId) as CFCPinCell;
				if (pinCell != null)
				{
					pinCell.PretendsToBeConnected = true;
				}
				pinCell = GetCellForItem(connection.DestinationPinId) as CFCPinCell;
				if (pinCell != null)
				{
					pinCell.PretendsToBeConnected = true;
				}
			}
			return false;
		}

		#endregion

		#region Inherited abstract methods from GfxEditor

		private GfxCell MyNeighborCellHandler(GfxCell cell, GfxDirection direction, bool bAlternative)
		{
			// Null cells and cells that are not CFCCell have no neighbor.
			if (cell != null && cell is CFCCell)
				return (cell as CFCCell).GetNeighborCell(direction, bAlternative);
			return null;
		}
		#endregion

		#region Advanced Editing Commands
		internal void SelectAndFocusNewlyInsertedId(long id)
		{
			// Clearing the selection first leaves exactly the new id selected. Focus then moves to
			// the control so keyboard commands act on it.
			DeselectAll();
			Select(id, false);
			Control.Focus();
		}

		#endregion

		#region IDisposable Members

		public void Dispose()
		{
			// Fields set to null after disposal are skipped on a later call.
			if (InlineMonitoring != null)
			{
				InlineMonitoring.Dispose();
				InlineMonitoring = null;
			}
			if (Control != null)
			{
				// Handlers are removed with freshly built delegates. This works because delegate
				// equality compares the target and the method, not the instance.
				Control.AdditionalPaint -= OnAdditionalPaint;
				Control.AdditionalPaintBelow -= new PaintEventHandler(OnAdditionalPaintBelow);
				Control.SelectionChanged -= new EventHandler(OnSelectionChanged);
				Control.MouseDown -= new MouseEventHandler(OnMouseDown);
				Control.MouseUp -= new MouseEventHandler(OnMouseUp);
				Control.MouseMove -= new MouseEventHandler(OnMouseMove);
				Control.MouseLeave -= new EventHandler(OnMouseLeave);
				Control.KeyDown -= new KeyEventHandler(OnKeyDown);
				Control.KeyPress -= new KeyPressEventHandler(OnKeyPress);
				Control.DragDrop -= new DragEventHandler(OnDragDrop);
				Control.NeighborCellHandler = null;
				Control.DragEnter -= new DragEventHandler(OnDragEnter);
				Control.DragOver -= OnDragOver;
				Control.Scroll -= OnScroll;
				Control.SizeChanged -= OnSizeChanged;
				Control.PaintOverlay -= new PaintEventHandler(OnPaintOverlay);
				Control.DoubleClick -= new EventHandler(OnDoubleClick);
				Control.Click -= OnControlClick;
				Control.Scroll -= OnControlScroll;
				Control.MouseWheel -= OnControlMouseWheel;
				Control.ZoomFactorChanged -= new EventHandler(OnControlZoomFactorChanged);
			}

			APEnvironment.OptionStorage.OptionChanged -= new OptionEventHandler(OnOptionChanged);

            Attrs.AttributsChanged -= OnAttributsChanged;
			((ILanguageModelManager21)APEnvironment.LanguageModelMgr).SignatureChanged -= new SignatureChangedEventHandler(OnLMMSignatureChanged);
			((ILanguageModelManager21)APEnvironment.LanguageModelMgr).SignatureInserted -= new SignatureChangedEventHandler(OnLMMSignatureChanged);
			((ILanguageModelManager21)APEnvironment.LanguageModelMgr).SignatureDeleted -= new SignatureChangedEventHandler(OnLMMSignatureChanged);

			if (APEnvironment.BPMgrOrNull != null)
			{
                APEnvironment.BPMgrOrNull.BreakpointSet -= new BPEventHandler(OnBreakpointSet);
                // Both breakpoint events were routed to OnBreakpointSet, so both are unhooked from
                // it.
                APEnvironment.BPMgrOrNull.BreakpointCleared -= new BPEventHandler(OnBreakpointSet);
			}
			APEnvironment.ObjectMgr.ProjectLoadFinished -= new ProjectLoadFinishedEventHandler(OnObjectMgrProjectLoadFinished);

			if (_cfcDefaultFont != null)
			{
				_cfcDefaultFont.Dispose();
			}

			if (_toolTip != null)
			{
				_toolTip.Dispose();
				_toolTip = null;
			}

			if (_routingContextMenu != null)
			{
				_routingContextMenu.Dispose();
				_routingContextMenu = null;
			}
			
			// The presenter is disposed only when the executor is the EditParametersExecutorImpl
			// type and its presenter implements IDisposable.
			if (EditParametersExecutor is GfxEdAdapter.EditParametersExecutorImpl)
				(((GfxEdAdapter.EditParametersExecutorImpl) EditParametersExecutor).Presenter as IDisposable)?.Dispose();
			
		}
		
		#endregion

		/// <summary>
		/// Retrieves the bounding rectangle of all live cells
		/// </summary>
		/// <returns>The bounding rectangle of the all live cells</returns>
		public Rectangle GetBoundingRectangle()
		{
			// Bounds come from the routing table, which tracks the live cells.
			return _routingTable.GetBoundingRectangle();
		}

		internal void GetCurrentWorkingSheetSettings(out bool bAutoUpdate, out Size size, out Rectangle boundingRectangle)
		{
			bAutoUpdate = Control.AutoUpdateCanvasSize;
			// Canvas size is converted from pixels to grid units, matching the units of the
			// bounding rectangle.
			size = PixelToGrid(Control.CanvasSize);
			boundingRectangle = GetBoundingRectangle();
		}

		internal void GetCurrentPageSize(out System.Drawing.Size pageSize, out int marginWidth)
		{
			pageSize = System.Drawing.Size.Empty;
			marginWidth = 0;

			// Only the first page is read. With no pages, or with zero or negative values, the
			// option defaults are used for each value separately.
			foreach (ICFCPage page in Common.GetPages(Host.ImplementationObject))
			{
				pageSize = page.Bounds.Size;
				marginWidth = page.MarginWidth;
				break;
			}

			if (pageSize.Width <= 0)
			{
				pageSize.Width = OptionsHelper.DefaultPageWidth;
			}

			if (pageSize.Height <= 0)
			{
				pageSize.Height = OptionsHelper.DefaultPageHeight;
			}

			if (marginWidth <= 0)
			{
				marginWidth = OptionsHelper.DefaultMarginWidth;
			}
		}

		#region setting of execution order
		/// <summary>
		/// Returns -1 unless exactly one item is selected, it has an execution order of 0 or more,
		/// and the dialog is confirmed. Otherwise it returns the order chosen in the dialog.
		/// </summary>
		internal int SelectExecutionOrder()
		{
			if (SelectedItems.Length != 1)
				return -1;
			ICFCItem selItem = Host.ImplementationObject.Find(SelectedItems[0]);
			System.Diagnostics.Debug.Assert(selItem != null);
			int currEO = Host.ImplementationObject.GetExecutionOrder(selItem);
			if (currEO < 0)
				return -1;

			ICFCItem minEOElement = null;
			ICFCItem maxEOElement = null;
			long? selectedPageId = Common.GetSelectedPageId(Host);
			// With a selected page, the allowed range spans the first and last elements of that
			// page, in GetPageElements order, that have an execution order of 0 or more.
			if (selectedPageId.HasValue)
			{
				ICFCPage selectedPage = Host.ImplementationObject.Find(selectedPageId.Value) as ICFCPage;
				var elementsWithEO =
					(from element in Common.GetPageElements(Host.ImplementationObject, selectedPage)
					let executionOrder = Host.ImplementationObject.GetExecutionOrder(element)
					where executionOrder >= 0
					select element).ToList();
				minEOElement = elementsWithEO.FirstOrDefault();
				maxEOElement = elementsWithEO.LastOrDefault();
			}
			else
			{
				// Without a selected page, Items is scanned outward from the selection, stopping
				// at page items, and the furthest element with order 0 or more on each side is
				// kept. Example: [Page, A(3), B(-1), Sel(5), C(6), Page] gives the range 3..6.
				int currSelIndex = Host.ImplementationObject.Items.IndexOf(selItem);
				minEOElement = selItem;
				for (int i = currSelIndex - 1; i >= 0; --i)
				{
					ICFCItem candidateElem = Host.ImplementationObject.Items[i];
					if (candidateElem is ICFCPage)
						break;
					if (Host.ImplementationObject.GetExecutionOrder(candidateElem) >= 0)
						minEOElement = candidateElem;
				}

				maxEOElement = selItem;
				for (int i = currSelIndex + 1; i < Host.ImplementationObject.Items.Count; ++i)
				{
					ICFCItem candidateElem = Host.ImplementationObject.Items[i];
					if (candidateElem is ICFCPage)
						break;
					if (Host.ImplementationObject.GetExecutionOrder(candidateElem) >= 0)
						maxEOElement = candidateElem;
				}
			}
			int minEO = Host.ImplementationObject.GetExecutionOrder(minEOElement);
			int maxEO = Host.ImplementationObject.GetExecutionOrder(maxEOElement);
			SetExecutionOrderDialog dlg = new SetExecutionOrderDialog();
			dlg.Initialize(currEO, minEO, maxEO);
			if (dlg.ShowDialog(Control) == DialogResult.OK)
				return dlg.NewOrder;
			return -1;
		}

		#endregion
	}
}
