/*
 * Keeps the GfxEd cell tree in step with the CFC language model. Item ids are queued as invalid
 * one at a time, or the whole model is flagged at once. Validate then rebuilds the affected cells
 * with paint and layout visitors, builds a fresh routing table and routes connections, flags pins
 * whose connections collide, and reapplies the selection it captured first. BeginUpdate/EndUpdate
 * with structural changes defer Validate through _updateCount until the outermost EndUpdate. Cells
 * are indexed by item id in _cells, which backs lookup, selection and the sorted SelectedItems
 * array. Grid conversions multiply or divide by GridSize, a pixel height measured once from a font
 * and cached.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Collections;
using System.Diagnostics;
using System.Windows.Forms;
using System.Linq;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Online;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.OnlineUI;
using PELTELOR.ElreVia.MessageService;
using PELTELOR.ElreVia.ObjectManagerUtilities;


namespace PELTELOR.ElreVia.CFCEditor
{
	///<summary>Adapts CFCEditor to GfxEd.</summary>
	internal partial class GfxEdAdapter : ICFCViewModel, IDisposable, ICFCRoutedViewModel
	{

        #region public methods

        ///<summary>reloads editor contents.</summary>
        public void Reload()
        {
            // InvalidateAll sets the whole-model flag, so the Validate below recreates every cell
            // instead of only the queued ids. Themed drawing items are refreshed before that
            // rebuild.
            InvalidateAll();
	        RefreshThemedDrawingItems();
            Validate();
			
            // Runs only when inline monitoring is active, and after Validate, so the refill and
            // the area adjustment work against the cells just rebuilt.
            if (InlineMonitoring != null)
            {
                InlineMonitoring.Refill(Host, true);
                AdjustMonitoringArea();
            }

            // After a font change, connections that collided during routing are taken out of the
            // stored routing paths and Validate runs again to reroute them. Both branches set
            // _bFontChangedHandled, so this cleanup happens at most once. If there are no
            // collisions or the document cannot be modified, it is skipped for good rather than
            // retried on a later reload.
            if (OptionsHelper.FontChanged && !_bFontChangedHandled && _routingTable != null)
            {
                IEnumerable<long> collisionIds = _routingTable.GetCollisionConnectionIds();
                // Because of short-circuit evaluation, AttemptToModify is called only when at
                // least one collision id exists.
                if (collisionIds != null && collisionIds.Count() > 0 && Host.AttemptToModify())
                {
                    foreach (long connId in collisionIds)
                    {
                        // Ids that do not resolve to a connection in the routing implementation
                        // object are skipped.
                        ICFCConnection conn = Host.RoutingImplementationObject.Find(connId) as ICFCConnection;
                        if (conn != null)
                        {
                            Common.RemoveConnectionOutOfRoutingTable(Host.RoutingImplementationObject.RoutingPaths, conn, false);
                        }
                    }
                    // Validate again so the connections just removed from the routing paths are
                    // routed anew.
                    Validate();
                    _bFontChangedHandled = true;
                }
                else
                {
                    _bFontChangedHandled = true;
                }
            }
        }
		
		///<summary>copies textual cell contents to element names when commit == true.</summary>
		///<param name="bCommit"> if true, commit the changes.</param>
		public void Save(bool bCommit)
		{
			// Each selected text cell ends its edit, with bCommit passed inverted as EndEdit's
			// first argument.
			foreach (GfxCell cell in Control.SelectedCells)
			{
				if (cell is CFCTextCell)
				{
                    // Syntax-editor text cells hosted by a CFCEditor are left alone while the
                    // message indication controller is updating the language model. Every other
                    // text cell ends its edit unconditionally.
                    if (cell is CFCSynEdTextCell && Host is CFCEditor)
                    {
                        if (!((CFCEditor)Host).MessageIndicationController.DuringUpdateLanguageModel)
                        {
                            ((CFCTextCell)cell).EndEdit(!bCommit, false);
                        }
                    }
                    else
                    {
                        ((CFCTextCell)cell).EndEdit(!bCommit, false);
                    }
				}
			}

            // Canvas settings are written back only when the implementation object supports
            // ICFCImplementationObject2. The size is stored in grid units: a 1000x800 pixel canvas
            // with GridSize 20 is stored as 50x40.
            if (Host.ImplementationObject is ICFCImplementationObject2)
            {
                ((ICFCImplementationObject2)Host.ImplementationObject).AutoSizeCanvas = Control.AutoUpdateCanvasSize;
                ((ICFCImplementationObject2)Host.ImplementationObject).CanvasSize = PixelToGrid(Control.CanvasSize);
            }

            // The space-optimization flag is copied only when the model supports it and the host
            // is a CFCEditor.
            if (Host.ImplementationObject is ICFCRoutingImplementationObject2 && Host is CFCEditor)
            {
                ((ICFCRoutingImplementationObject2)Host.ImplementationObject).AreElementsSpaceOptimized = ((CFCEditor)Host).AreEditorElementsSpaceOptimized;
            }
		}
		
		/// <summary>
		/// Empties the four per-side connection index caches so lookups after a model or layout
		/// change are not served stale indices. InvalidateAll and EndUpdate both call it. Pins are
		/// repainted when inline monitoring is active.
		/// </summary>
		internal void ClearConnectionCaches()
		{
		    _leftConnectionIndexCache.Clear();
		    _rightConnectionIndexCache.Clear();
		    _topConnectionIndexCache.Clear();
		    _bottomConnectionIndexCache.Clear();

		    if (InlineMonitoring != null)
		        InlineMonitoring.RepaintPins();
		}

        /// <summary>
		/// signs all Cells as invalid, update is performed during next call to Validate.
		/// </summary>
        public void InvalidateAll()
		{
	        // The flag is consumed and reset to false by the finally block of Validate.
	        _allItemsAreInvalid = true;
            ClearConnectionCaches();
		}

		///<summary>
		///signs a single item as invalid, update is performed during next call to Validate.
		///</summary>
		///<param name="nItemId"> item id of the invalid item </param>
		///<param name="bInclConnections"> is true if all connections (and their connected elements, if the element is connected with the canvas) should be validated. they must also be invalid.</param>
		public void Invalidate(long nItemId, bool bInclConnections = true)
		{
            // The id is only queued here; nothing is redrawn until Validate runs.
            _invalidItems.Add(nItemId);
			// With bInclConnections, every connection attached to the element is queued for
			// rerouting. So are the routing table's left connections at the source pin's grid cell
			// and every other connection of that source pin. Ids that are not elements queue only
			// themselves.
			if (bInclConnections)
			{
                ICFCElement element = Host.ImplementationObject.Find (nItemId) as ICFCElement;
    	        if (element != null)
    	        {
                    foreach (ICFCConnection conn in Common.GetAssociatedConnections (Host.ImplementationObject, element))
    	            {
                        _invalidConnections.Add (conn.Id);
                        IGfxCell cell;
                        if (_cells.TryGetValue(conn.SourcePinId, out cell) && cell is GfxCell) {
                            // The routing table works in grid units, so the pin cell's absolute
                            // pixel location is converted first: (200, 60) with GridSize 20
                            // becomes (10, 3).
                            Point location = PixelToGrid((cell as GfxCell).AbsoluteLocation);
                            foreach (long connId in _routingTable.GetLeftConnectionIds (location.X, location.Y))
                            {
                                _invalidConnections.Add (connId);
                            }
                        }
                        foreach (ICFCConnection conn2 in Common.GetAssociatedConnections (Host.ImplementationObject, conn.SourcePin, false))
                        {
                            _invalidConnections.Add (conn2.Id);
                        }
                    }
                }
            }
		}

		///<summary>retranslates language model objects into graphics and completes GfxEd's data structures.</summary>
		public void Validate()
		{
	        // Re-entrant calls return at once, and while BeginUpdate(true) calls are outstanding
	        // the work waits for the last EndUpdate(true). Both returns happen before the try, so
	        // queued invalid ids survive until a later run.
	        if (_duringValidate)
	            return;
	        if (_updateCount > 0)
	            return;
	        try
	        {
	            // BeginUpdate and BeginMultiSelection are paired with EndUpdate and
	            // EndMultiSelection in the finally block, which also runs if anything below
	            // throws.
	            _duringValidate = true;
	            Control.BeginUpdate();
                Control.BeginMultiSelection();
				ICFCImplementationObject implObj = Host.GetReducedImplementationObject (true);
				ICFCRoutingImplementationObject routingImplObj = Host.RoutingImplementationObject;

				// With exactly one selected page, that page's size and margin (grid units) are
				// read, with option defaults replacing values of zero or less, then scaled to
				// pixels. Example: page 40x30, margin 2, GridSize 20 gives an 800x600 page and a
				// 40 px margin. The canvas and minimum canvas become 840x640, one grid cell larger
				// on each side. The dangling-cells area becomes (40, 60, 720, 520).
				if (Host.SelectedPageIds != null && Host.SelectedPageIds.Length == 1)
				{
				    ICFCPage currentPage = Host.ImplementationObject.Find(Host.SelectedPageIds[0]) as ICFCPage;
				    Debug.Assert(currentPage != null);
				    _pageSize = currentPage.Bounds.Size;
				    _pageMarginWidth = currentPage.MarginWidth;
				    if (_pageSize.Width <= 0)
				        _pageSize.Width = OptionsHelper.DefaultPageWidth;
				    if (_pageSize.Height <= 0)
				        _pageSize.Height = OptionsHelper.DefaultPageHeight;
				    if (_pageMarginWidth <= 0)
				        _pageMarginWidth = OptionsHelper.DefaultMarginWidth;
				    _pageSize.Width *= GridSize;
                    _pageSize.Height *= GridSize;
                    _pageMarginWidth *= GridSize;
                    Control.CanvasSize = new Size(_pageSize.Width + 2 * GridSize, _pageSize.Height + 2 * GridSize);
                    Control.MinimumCanvasSize = new Size(_pageSize.Width + 2 * GridSize, _pageSize.Height + 2 * GridSize);
                    Control.AutoUpdateCanvasSize = true;
                    Control.DanglingCellsArea = new DanglingCellsArea(new Rectangle(_pageMarginWidth, 3*GridSize, _pageSize.Width - 2 * _pageMarginWidth, _pageSize.Height - 4 * GridSize), true);
                }
                else
                {
                    // Without a single selected page there is no dangling-cells area.
                    Control.DanglingCellsArea = null;
                }

                // The selection is captured by id before any cell is removed, so it can be
                // reapplied to the rebuilt cells at the end.
                long[] aSelectedItemIds = SelectedItems;

				// Full rebuild. Each text cell's edit is ended with true as the first argument,
				// and the four handlers AddCell attached are detached. Then both the control's
				// cell list and _cells are cleared, and the paint visitor, given no item set,
				// recreates the cells.
				if (_allItemsAreInvalid)
				{
					foreach (GfxCell cell in _cells.Values)
					{
						if (cell is CFCTextCell)
						{
							((CFCTextCell)cell).EndEdit (true, false);
							((CFCTextCell)cell).AfterEdit -= OnTextCellAfterEdit;
							((CFCTextCell)cell).TextChanged -= OnTextCellTextChanged;
							((CFCTextCell)cell).BeforeEdit -= OnTextCellBeforeEdit;
							((CFCTextCell)cell).EditDone -= OnTextCellEditDone;
						}
					}

					Control.Cells.Clear();
					_cells.Clear();

					ElementPaintVisitor paintVisitor = new ElementPaintVisitor(this);
					implObj.Accept(paintVisitor);

                    // Remark: We have to create a graphics, because the graphics of a panel gets destroyed when a user doesn't have 
                    //         the rights to edit the document.
                    using (Graphics gfx = Control.CreateGraphics())
                    {
                        // In print mode the graphics measure in tenths of a millimetre (Millimeter
                        // unit, scale 0.1), so layout uses print units rather than screen pixels.
                        if (PrintMode)
                        {
                            gfx.PageUnit = GraphicsUnit.Millimeter;
                            gfx.PageScale = 0.1f;
                        }

                        LayoutVisitor layoutVisitor = new LayoutVisitor(this, gfx);
                        implObj.Accept(layoutVisitor);
                    }
				}
				else
				{
                    // Incremental rebuild: only the queued ids, their topmost owners and any pages
                    // are removed and repainted.
                    IEnumerable<ICFCPage> pages = null;
					Hashtable removedPins = new Hashtable();
					Hashtable deviantItems = new Hashtable();

                    // check if there are new pages
                    if (implObj.Items.OfType<ICFCPage>().Count() > 0)
                    {
                        pages = implObj.Items.OfType<ICFCPage>();
                    }

                    // For each queued id, the code walks up to the topmost owning item in the
                    // model and to the topmost cell in the cell tree. Both ids go into
                    // deviantItems. An id whose item no longer exists in the model but still has a
                    // cell still gets that cell removed.
                    foreach (long itemId in _invalidItems)
                    {
                        // hier wird Item gesucht dass das invalidierte Item umschliesst und auch gemalt wird  
                        ICFCItem item = implObj.Find(itemId);
                        while (item != null && item.OwningList != null && item.OwningList.Owner is ICFCItem)
                            item = item.OwningList.Owner as ICFCItem;

                        CFCCell baseCell = null;
                        if (_cells.ContainsKey(itemId))
                            baseCell = (CFCCell)_cells[itemId];
                        while (baseCell != null && baseCell.Parent != null)
                            baseCell = (CFCCell)baseCell.Parent;
                        if (item != null || baseCell != null)
                        {
                            if(item != null)
                                deviantItems[item.Id] = item.Id;
                            if (baseCell != null && !deviantItems.ContainsKey(baseCell.ItemId))
                                deviantItems[baseCell.ItemId] = baseCell.ItemId;
                        }

                        // The topmost cell id is recorded so its whole subtree is removed below
                        // before the paint visitor recreates it.
                        if (baseCell != null && baseCell != null)
						{
							removedPins[baseCell.ItemId] = baseCell.ItemId;
						}
					}
					
					// Each topmost cell is removed from the index and the control, and RemoveCells
					// then recursively removes its descendants from both.
					foreach (long id in removedPins.Keys)
					{
                        GfxCell cell = (GfxCell)_cells[id];
						_cells.Remove (id);
                        Control.Cells.Remove(cell);
					    RemoveCells(cell.Cells);
                    }

                    // The Hashtable keys are copied into the set the paint visitor receives;
                    // together with the page ids, this set is what the incremental branch
                    // repaints.
                    LHashSet<long> invItems = new LHashSet<long>();
                    foreach (long l in deviantItems.Keys)
                    {
                        invItems.Add(l);
                    }
                    if (pages != null && pages.Count() > 0)
                    {
                        foreach (ICFCPage page in pages)
                        {
                            invItems.Add(page.Id);
                        }
                    }

                    ElementPaintVisitor paintVisitor = new ElementPaintVisitor(this, invItems);
					implObj.Accept(paintVisitor);

                    // Remark: We have to create a graphics, because the graphics of a panel gets destroyed when a user doesn't have 
                    //         the rights to edit the document.
                    using (Graphics gfx = Control.CreateGraphics())
                    {
                        if (PrintMode)
                        {
                            gfx.PageUnit = GraphicsUnit.Millimeter;
                            gfx.PageScale = 0.1f;
                        }

                        LayoutVisitor layoutVisitor = new LayoutVisitor(this, gfx);
                        implObj.Accept(layoutVisitor);
                    }
				}
			
				// connections

			    if (PrintMode)
			    {
                    Debug.Assert(_printImpl != null);
			        ConnectionRoutingVisitor viz = new ConnectionRoutingVisitor (this, null);
			        implObj.Accept (viz);
			        _routingTable = viz.RoutingTable;

			        if (implObj is ICFCRoutingImplementationObject)
			        {
			            _routingTable.RouteAllConnections(null, null, _printImpl, null, Common.GetSelectedPageId(Host), _invalidConnections);
					
					    OnRoutingDone(new CFCRoutingEventArgs(Host.ProjectHandle, Host.ObjectGuid));
					    CheckCollisionPins();
			        }
			    }
			    else
			    {
			        ConnectionRoutingVisitor viz = new ConnectionRoutingVisitor (this, null);
			        implObj.Accept (viz);
			        _routingTable = viz.RoutingTable;

                    // Interactive routing is time-bounded: an overall deadline of now plus the
                    // complex timespan, and a per-connection limit. The advanced-routing limit
                    // applies unless the host is a CFCEditor with RoutingWithTimeout false, in
                    // which case null is passed. The finally block sets RoutingWithTimeout back to
                    // true, so turning it off affects a single Validate.
                    _routingTable.RouteAllConnections(
						DateTime.Now + MAXIMUM_COMPLEX_ROUTING_TIMESPAN, 
						MAXIMUM_SINGLE_CONNECTION_ROUTING_TIMESPAN, 
						routingImplObj, 
                        (!(Host is CFCEditor) || ((CFCEditor)Host).RoutingWithTimeout) ? MAXIMUM_ADVANCED_ROUTING_TIMESPAN : (TimeSpan?)null,
                        Common.GetSelectedPageId(Host),
                        _invalidConnections);
					OnRoutingDone(new CFCRoutingEventArgs(Host.ProjectHandle, Host.ObjectGuid));
                    // Both pin cells of each colliding connection are flagged. CheckCollisionPins
                    // then clears flags on pins none of whose connections still collide.
                    IEnumerable<long> collisionsIds = _routingTable.GetCollisionConnectionIds();
                    if (collisionsIds != null && collisionsIds.Count() > 0)
                    {
                        foreach (long conId in collisionsIds)
                        {
                            ICFCConnection connection = implObj.Find(conId) as ICFCConnection;
                            CFCPinCell ecCell;
                            if (connection != null)
                            {
                                ecCell = GetCellForItem(connection.SourcePinId) as CFCPinCell;
                                if (ecCell != null)
                                    ecCell.IsCollisionDetected = true;
                                ecCell = GetCellForItem(connection.DestinationPinId) as CFCPinCell;
                                if (ecCell != null)
                                    ecCell.IsCollisionDetected = true;
                            }
                        }
                    }
                }

				CheckCollisionPins();

		        // The selection captured at the start is reapplied without scrolling; ids whose
		        // cells no longer exist are ignored by Select.
		        Select(aSelectedItemIds, false);

		        // The advanced-routing advice is shown at most once per adapter, because the flag
		        // is set here and not reset in this code.
		        if (Host.AdviseRoutingMode == AdviseToRoutingMode.AdviseUser && routingImplObj != null && !_bAdviseUserDialogShownDuringValidate)
		        {
		            Common.CheckUserForAdvancedRoutingExplicit();
                    _bAdviseUserDialogShownDuringValidate = true;
		        }
	        }
	        finally
            {
                // Runs even after an exception. It clears both queues and the full-rebuild flag so
                // the next Validate starts from an empty state, then checks overlapping pins on
                // the finished cell tree.
                if (Host is CFCEditor)
                {
                    ((CFCEditor) Host).RoutingWithTimeout = true;
                }

		        Control.EndUpdate();
                Control.EndMultiSelection();
                _duringValidate = false;
		        _invalidItems.Clear ();
                _invalidConnections.Clear();
		        _allItemsAreInvalid = false;				
	            CheckOverlappingPins();
	        }
		}
		
		/// <summary>
		/// Clears stale collision flags. Each flagged pin cell is resolved to its pin in the
		/// reduced object, falling back to the parent cell's element and looking up the id in its
		/// inputs, then its outputs. If none of the pin's connections is among the current
		/// collision ids, the flag is cleared. Pins that cannot be resolved keep their flag.
		/// </summary>
		private void CheckCollisionPins()
		{
			IEnumerable<CFCPinCell> pins = _cells.Values.OfType<CFCPinCell>();
            IEnumerable<long> collisionsIds = _routingTable.GetCollisionConnectionIds();
			ICFCImplementationObject implObj = Host.GetReducedImplementationObject (false);
			if (pins != null && pins.Count() > 0)
			{
				foreach (CFCPinCell pinCell in pins.Where(p => p.IsCollisionDetected))
				{
					ICFCPin pin = implObj.Find(pinCell.ItemId) as ICFCPin;
					if (pin == null)
					{
                        ICFCElement parentElement = implObj.Find((pinCell.Parent as CFCCell).ItemId) as ICFCElement;
                        if (parentElement != null)
                        {
                            if (parentElement.Inputs.IndexOf(pinCell.ItemId) >= 0)
                                pin = parentElement.Inputs[parentElement.Inputs.IndexOf(pinCell.ItemId)] as ICFCPin;
                            else if (parentElement.Outputs.IndexOf(pinCell.ItemId) >= 0)
                                pin = parentElement.Outputs[parentElement.Outputs.IndexOf(pinCell.ItemId)] as ICFCPin;
                        }
                    }
					if (pin != null)
					{
                        if (!Common.GetAssociatedConnections(Host.GetReducedImplementationObject(false), pin, false).Any(
                            p => collisionsIds.Any
                                (t => t == p.Id)))
                        {
							pinCell.IsCollisionDetected = false;
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Recursively removes CFCCell descendants from both _cells and the control. Children that
		/// are not CFCCell are skipped, and their own children are not visited.
		/// </summary>
		private void RemoveCells(GfxCellCollection cells)
		{
			foreach (IGfxCell cell in cells)
			{
				CFCCell cfcCell = cell as CFCCell;
				if (cfcCell != null)
				{
					_cells.Remove (cfcCell.ItemId);
                    Control.Cells.Remove((GfxCell)cfcCell);
					if (cfcCell.Cells != null && cfcCell.Cells.Count > 0)
					    RemoveCells(cfcCell.Cells);
				}
			}
		}

		///<summary>
		///Adds a cell. Used by CFCVisitor
		///</summary>
		///<param name="cell"> cell to add </param>
		public void AddCell (CFCCell cell)
		{
			// Registration is keyed by ItemId, so a second cell with the same id replaces the
			// first in the index.
			if (cell == null)
				throw new ArgumentNullException("cell");
			_cells[cell.ItemId] = cell;
			
			// Text cells get the four edit handlers that a full Validate later detaches. Each
			// subscription here needs a matching removal there, or rebuilt text cells would keep
			// firing into this adapter.
			if (cell is CFCTextCell)
			{
				((CFCTextCell)cell).BeforeEdit += OnTextCellBeforeEdit;
				((CFCTextCell)cell).EditDone += OnTextCellEditDone;
                ((CFCTextCell)cell).AfterEdit += OnTextCellAfterEdit;
				((CFCTextCell)cell).TextChanged += OnTextCellTextChanged;
			}
			else if (cell is CFCPinCell)
			{
				// A pin cell's pen is chosen from the ids of the pin's connections, taking
				// monitored connections into account when inline monitoring is active. When no pen
				// results, the common default pen is used. Pins not found in the model keep their
				// existing pen.
				ICFCPin pin = Host.ImplementationObject.Find(cell.ItemId) as ICFCPin;
                if (pin != null)
                {
                    IList<ICFCConnection> pinConnections = Common.GetAssociatedConnections(Host.ImplementationObject, pin, false);
                    ((CFCPinCell)cell).Pen = GetPenForConnection(pinConnections.Select(p => p.Id).ToList()
                        , InlineMonitoring != null ? InlineMonitoring.MonitoredConnections : null);
                    if (((CFCPinCell)cell).Pen == null)
                        ((CFCPinCell)cell).Pen = CstPaintColorItems.PenCommonDefaultPinsAndConnections;
                }
			}
		}

        ///<summary>
        ///Fetches a cell for an item.
        ///</summary>
        ///<param name="nItemId"> item id </param>
        ///<returns> Returns the cell, or null, if no cell exists for <i> nItemId</i>.
        ///</returns>
        public GfxCell GetCellForItem(long nItemId)
        {
            // Returns null both when no cell is indexed for the id and when the indexed cell is
            // not a GfxCell.
            IGfxCell cell;
            _cells.TryGetValue(nItemId, out cell);
            return cell as GfxCell;
        }

        /// <summary>
        /// The interface version returns any indexed IGfxCell, without the GfxCell restriction.
        /// </summary>
        IGfxCell ICFCViewModel.GetCellForItem(long itemId)
        {
            IGfxCell cell;
            _cells.TryGetValue(itemId, out cell);
            return cell;
        }

		///<summary>
		///get RoutingTable.
		///</summary>
		public RoutingTable RoutingTable
		{
			get
            {
                return _routingTable;
            }
		}


		///<summary>
		///This is needed when inserting a new On Line Call or Evaluation Element
		///</summary>
		public System.Drawing.Point MousePositionOnUp
		{
			get
            {
                return _mousePosition;
            }
			
			internal set
            {
                _mousePosition = value;
            }
		}

        internal int PageMarginWidth
        {
            get { return _pageMarginWidth; }
        }

        internal Size PageSize
        {
            get { return _pageSize; }
        }

        ///<summary>
        ///grid size in pixels.
        ///</summary>
        public int GridSize
        {
            get
            {
                // Measured once and reused while _cachedGridSize is not negative. The value is the
                // text height of a full alphanumeric sample plus 2 pixels, so a measured height of
                // 16 gives a grid of 18.
                if (_cachedGridSize < 0)
                {
                    using (Graphics gfx = Control.CreateGraphics())
                    {
                        if (PrintMode)
                        {
                            gfx.PageUnit = GraphicsUnit.Millimeter;
                            gfx.PageScale = 0.1f;
                        }

                        Font measureFont;
                        // The control's own font is measured when the attribute font matches the
                        // default font's name and size; otherwise the attribute font is used.
                        if (Attrs.Font.Name == _cfcDefaultFont.Name && Attrs.Font.Size == _cfcDefaultFont.Size)
                        {
                            measureFont = Control.Font;
                        }
                        else
                        {
                            measureFont = Attrs.Font;
                        }

                        _cachedGridSize = gfx.MeasureString("abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789_", measureFont).ToSize().Height + 2;
                    }
                }

                return _cachedGridSize;
            }
        }

        internal long? AddPinToComplexElementId
        {
            get
            {
                return _nAddPinToComplexElementId;
            }
            set
            {
                _nAddPinToComplexElementId = value;
            }
        }


        #region SnapToGrid


        ///<summary>
        ///Snaps the given pixel-based rectangle to grid coordinates.
        ///</summary>
        ///<param name="rect"> a rectangle in pixel coordinates.</param>
        ///<returns> a rectangle in grid coordinates.</returns>
        public Rectangle PixelToGrid(Rectangle rect)
        {
            // Integer division truncates toward zero: 39 px with GridSize 20 becomes 1, and -25
            // becomes -1. A pixel-to-grid-to-pixel round trip therefore drops the remainder.
            return new Rectangle(rect.X / GridSize, rect.Y / GridSize, rect.Width / GridSize, rect.Height / GridSize);
        }

        ///<summary>
        ///Snaps the given pixel-based point to grid coordinates.
        ///</summary>
        ///<param name="point"> a point in pixel coordinates.</param>
        ///<returns> a point in grid coordinates.</returns>
        public Point PixelToGrid(Point point)
        {
            return new Point(point.X / GridSize, point.Y / GridSize);
        }

        ///<summary>
        ///Snaps the given pixel-based size to grid coordinates.
        ///</summary>
        ///<param name="size"> a size in pixel coordinates.</param>
        ///<returns> a size in grid coordinates.</returns>
        public Size PixelToGrid(Size size)
        {
            return new Size(size.Width / GridSize, size.Height / GridSize);
        }

        ///<summary>
        ///Snaps the given grid-based rectangle to pixel coordinates.
        ///</summary>
        ///<param name="rect"> a rectangle in grid coordinates.</param>
        ///<returns> a rectangle in pixel coordinates.</returns>
        public Rectangle GridToPixel(Rectangle rect)
        {
            // Multiplication gives exact multiples of GridSize: grid (3, 2) with GridSize 20
            // becomes (60, 40).
            return new Rectangle(rect.X * GridSize, rect.Y * GridSize, rect.Width * GridSize, rect.Height * GridSize);
        }

        ///<summary>
        ///Snaps the given grid-based point to pixel coordinates.
        ///</summary>
        ///<param name="point"> a point in grid coordinates.</param>
        ///<returns> a point in pixel coordinates.</returns>
        public Point GridToPixel(Point point)
        {
            return new Point(point.X * GridSize, point.Y * GridSize);
        }

        ///<summary>
        ///Snaps the given grid-based size to pixel coordinates.
        ///</summary>
        ///<param name="size"> a size in grid coordinates.</param>
        ///<returns> a size in pixel coordinates.</returns>
        public Size GridToPixel(Size size)
        {
            return new Size(size.Width * GridSize, size.Height * GridSize);
        }

        #endregion SnapToGrid


        #region Selection handling

        /// <summary>
        /// Select Item
        /// </summary>
        /// <param name="nItemId">ItemId</param>
        /// <param name="bEnsureVisible">bEnsureVisible</param>
        public void Select(long nItemId, bool bEnsureVisible)
        {
            // Selects a single item by wrapping its id in a one-element array.
            Select(new long[] { nItemId }, bEnsureVisible);
        }

        /// <summary>
        /// Select Items
        /// </summary>
        /// <param name="itemIds">Array of ItemIds</param>
        /// <param name="bEnsureVisible">bEnsureVisible</param>
        public void Select(long[] itemIds, bool bEnsureVisible)
        {
            // Select only sets Selected to true on matching cells; cells that are already selected
            // stay selected.
            try
            {
                if (itemIds == null)
                    throw new ArgumentNullException("itemIds");

                Control.BeginUpdate();
                Control.BeginMultiSelection();
                
                // Build a list of cells to call EnsureVisible with
                Array.Sort(itemIds);
                LList<GfxCell> cellsToEnsureVisible = new LList<GfxCell>();
                foreach (long itemId in _cells.Keys)
                {
                    if (Array.BinarySearch(itemIds, itemId) >= 0)
                    {
                        GfxCell cell = GetCellForItem(itemId);
                        Debug.Assert(cell != null);
                        cell.Selected = true;
                        cellsToEnsureVisible.Add(cell);
                    }
                }

                // Scrolling happens only when requested and at least one requested id had a cell.
                if (bEnsureVisible && cellsToEnsureVisible != null && cellsToEnsureVisible.Count > 0)
                    Control.EnsureVisible(cellsToEnsureVisible.ToArray());
            }
            finally
            {
                Control.EndUpdate();
                Control.EndMultiSelection();
            }
        }

        /// <summary>
        /// Select all items.
        /// </summary>
        public void SelectAll()
        {
            try
            {
                // The selection-changed event is suppressed while cells are selected one by one,
                // and a single event with the final selection is raised in finally.
                _shouldSuppressSelectionChangedEvent = true;

                Control.BeginUpdate();
                Control.BeginMultiSelection();
                foreach (IGfxCell cell in _cells.Values)
                {
                    // Only basic element cells are selected, each after
                    // MaybeFixSelectionOutOfBounds is applied to it.
                    CFCBasicElementCell basicequipmentCell = cell as CFCBasicElementCell;
                    if (basicequipmentCell != null)
                    {
                        MaybeFixSelectionOutOfBounds(basicequipmentCell);
                        basicequipmentCell.Selected = true;
                    }
                }
            }
            finally
            {
                Control.EndUpdate();
                Control.EndMultiSelection();
                _shouldSuppressSelectionChangedEvent = false;
                Host.RaiseSelectionChanged(new CFCSelectionChangedEventArgs(SelectedItems));
            }
        }

        public void SelectEverythingBelow()
        {
            try
            {
                // The reference point is the lowest selected cell, or, when nothing is selected,
                // the last mouse-up position converted from grid to pixels.
                Point selLocation;
                if (SelectedItems.Length != 0)
                {
                    selLocation = GetLowestSelectedLocation();
                }
                else
                {
                    selLocation = GridToPixel(MousePositionOnUp);
                }
                DeselectAll();
                _shouldSuppressSelectionChangedEvent = true;

                Control.BeginUpdate();
                Control.BeginMultiSelection();
                foreach (IGfxCell cell in _cells.Values)
                {
                    CFCBasicElementCell basicElementCell = cell as CFCBasicElementCell;
                    if (basicElementCell != null)
                    {
                        // Strictly below: a cell at the same Y as the reference is not selected.
                        // With the reference at Y 120, cells at 121 and beyond are selected.
                        if (basicElementCell.Location.Y > selLocation.Y)
                            basicElementCell.Selected = true;
                    }
                }
            }
            finally
            {
                Control.EndUpdate();
                Control.EndMultiSelection();
                _shouldSuppressSelectionChangedEvent = false;
                Host.RaiseSelectionChanged(new CFCSelectionChangedEventArgs(SelectedItems));
            }
        }

        private Point GetLowestSelectedLocation()
        {
            // Starts at Point.Empty, so if every selected cell has Y 0 or less the result is (0,
            // 0). Cells at Y 40 and 120 give the location of the one at 120.
            Point locationPoint = Point.Empty;
            foreach (long item in SelectedItems)
            {
                Point cellPoint = GetCellForItem(item).Location;
                if (cellPoint.Y > locationPoint.Y)
                    locationPoint = cellPoint;
            }
            return locationPoint;
        }

        ///<summary>
        ///Deselects all currently selected cells.
        ///</summary>
        public void DeselectAll()
        {
            // Selected text cells end their edit with false as the first argument before the
            // control drops the selection.
            foreach (GfxCell cell in Control.SelectedCells)
            {
                CFCTextCell textCell = cell as CFCTextCell;
                if (textCell != null)
                {
                    textCell.EndEdit(false, false);
                }
            }
            Control.DeselectAll();
        }

		///<summary>
		///Gets a list of all selected item ids.
		///This value only updates <i>after</i> the SelectionChanged event has run through.
		///</summary>
		public long[] SelectedItems
		{
			get
			{
				// Built on demand when the cache is null by scanning every indexed cell. The
				// result is sorted ascending, which matches the sorted-input assumption Select
				// relies on.
				if (_cachedSelection == null)
				{
					LList<long> selectedItems = new LList<long>();

					foreach (long itemId in _cells.Keys)
					{
                        GfxCell cell = GetCellForItem(itemId);
						if (cell.Selected)
						{
							selectedItems.Add (itemId);
						}
					}
					_cachedSelection = selectedItems.ToArray();
                    if (_cachedSelection != null)
                        Array.Sort(_cachedSelection);
				}
				return _cachedSelection;
			}
		}

		///<summary>Clears all selected cells.</summary>
		public void ClearSelectedItems()
		{
            // Clears the Selected flag on every indexed cell, then drops the cached array so the
            // next SelectedItems read rescans.
            foreach (long itemId in _cells.Keys)
            {
                GfxCell cell = GetCellForItem(itemId);
                if (cell.Selected)
                {
                    cell.Selected = false;
                }
            }
			_cachedSelection = null;
		}

		#endregion Selection handling

        #region Paint services

        ///<summary>
		///BeginUpdate without invalidate or validate.
		///</summary>
		///<param name="structuralChanges"> true indicates that structural changes on the model have been made since the call to BeginUpdate.</param>
		internal void BeginUpdate(bool structuralChanges)
		{
			// Only structural updates count toward _updateCount. Non-structural pairs just bracket
			// the control's own update.
			Control.BeginUpdate();
			if (structuralChanges)
				_updateCount++;
		}

		///<summary>
		///EndUpdate without invalidate or validate.
		///</summary>
		///<param name="structuralChanges"> true indicates that structural changes on the model have been made since the call to EndUpdate.</param>
		internal void EndUpdate(bool structuralChanges)
		{
            ClearConnectionCaches();

			if (structuralChanges)
			{
				// The count is clamped at zero, so an extra EndUpdate cannot make it negative.
				// Validate runs only when the outermost structural EndUpdate brings it to zero,
				// before Control.EndUpdate, so Validate's own Begin/End calls nest inside this
				// update.
				_updateCount = Math.Max (0, _updateCount - 1);
				if (_updateCount == 0)
					Validate();
			}
			Control.EndUpdate ();
            _selectedUnroutableConnnections.Clear();
		}

		///<summary>
		///Snaps the given point to grid coordinates.
		///</summary>
		///<param name="point"> a point in pixel coordinates.</param>
		///<returns>
		///a point in pixel coordinates that is a multiple of <i> GridSize</i>.
		///</returns>
		public System.Drawing.Point SnapToGrid (System.Drawing.Point point)
		{
			// Truncates each coordinate down to a multiple of GridSize: (47, 13) with GridSize 20
			// becomes (40, 0).
			return new System.Drawing.Point (point.X / GridSize * GridSize, point.Y / GridSize * GridSize);
		}

        #endregion Paint services

        #region Private services

        /// <summary>
        /// invalidates all items that are connected to the given element.
        /// </summary>
        /// <param name="element"> the element</param>
        private void InvalidateBuddies (ICFCElement element)
        {
            // For each connection of the element, the source side walks up from the pin and
            // invalidates every owner with its connections. The destination side invalidates its
            // owners without connections.
            foreach (ICFCConnection conn in Common.GetAssociatedConnections (Host.ImplementationObject, element))
            {
                ICFCItem sourceParent = Host.ImplementationObject.Find(conn.SourcePinId);
                if (sourceParent != null)
                {
                    while (sourceParent != null && sourceParent.OwningList != null &&
                           sourceParent.OwningList.Owner is ICFCItem)
                    {
                        sourceParent = sourceParent.OwningList.Owner as ICFCItem;
                        Invalidate(sourceParent.Id, true);
                    }
                    // The topmost item reached is invalidated again; when the pin has no owning
                    // item, this is the only call and queues the pin itself.
                    Invalidate(sourceParent.Id, true);
                }
                ICFCItem destinationParent = Host.ImplementationObject.Find(conn.DestinationPinId);
                if (destinationParent != null)
                {
                    while (destinationParent != null && destinationParent.OwningList != null &&
                           destinationParent.OwningList.Owner is ICFCItem)
                    {
                        destinationParent = destinationParent.OwningList.Owner as ICFCItem;
                        Invalidate(destinationParent.Id, false);
                    }
                    Invalidate(destinationParent.Id, false);
                }
            }
            // Validate runs once after every connection has been queued.
            Validate();
        }
        #endregion Private services

        #region Handle language model events

        internal void HandleItemAdded(CFCItemEventArgs e)
        {
            // Model events are dropped entirely while IgnoreItemChangedEvents is set.
            if (IgnoreItemChangedEvents) return;

            // Walks from the added item up to its topmost owner, queuing each owner without its
            // connections.
            ICFCItem parentItem = e.Item;
            while (parentItem != null && parentItem.OwningList != null && parentItem.OwningList.Owner is ICFCItem)
            {
                parentItem = parentItem.OwningList.Owner as ICFCItem;
                Invalidate(parentItem.Id, false);
            }

            // A topmost element has its connected items invalidated, and InvalidateBuddies already
            // validates once. A topmost connection queues both of its pin ids.
            if (parentItem is ICFCElement)
                InvalidateBuddies((ICFCElement)parentItem);
            else if (parentItem is ICFCConnection)
            {
                Invalidate(((ICFCConnection)parentItem).SourcePinId, false);
                Invalidate(((ICFCConnection)parentItem).DestinationPinId, false);
            }
            // The added item itself is queued last, and the final Validate redraws it along with
            // anything queued after an earlier Validate.
            Invalidate(e.Item.Id, false);
            Validate();
        }
        #endregion Handle language model events

        #endregion public methods
    }
}
