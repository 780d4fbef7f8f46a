/*
 * Holds part of the graphical CFC editor adapter: the online preselection text for external
 * instances, themed drawing brushes, a drag-and-drop insert menu, insert-mode reset, routing
 * timeout constants, and the command executors for cut, copy, paste, delete, force preparation and
 * negation. Each executor holds the adapter it was built with. Can decides enablement from the
 * adapter's current selection or the clipboard, and Is reports a checked state. Do never edits the
 * model itself but hands IUndoableAction objects to the callback it receives. Copy and paste pass
 * items through the clipboard under the "CFC_GfxEdAdapter" format, and cut is simply copy followed
 * by delete.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.CFCEditor;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Engine;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Project;
using PELTELOR.ElreVia.PropertyEditor;

namespace PELTELOR.ElreVia.CFCEditor
{
    internal partial class GfxEdAdapter : ICFCViewModel, IDisposable, ICFCRoutedViewModel
    {

        /// <summary>
        /// Builds an application-qualified path for an identifier that the precompile context flags
        /// as an external instance. For example, application name "App" and text "fb1" give
        /// "App.fb1". It returns an empty string when the parent application is not logged in, when
        /// no context exists, when instanceText is null, or when the identifier is not an external
        /// instance.
        /// </summary>
        private string GetOnlinePreselectionForExternalInstance(string instanceText)
        {
            // Filled by IsParentApplicationOnline, so the stub lookup below can reuse the
            // application guid without resolving it again.
            Guid appGuid;
            if (IsParentApplicationOnline(out appGuid))
            {
                IPreCompileContext ctxt = Common.GetPrecompileContext(Host.ProjectHandle, Host.ObjectGuid);
                if (ctxt != null && instanceText != null)
                {
                    IIdentifierInfo[] info = ctxt.GetIdentifierInfo(Host.ObjectGuid, instanceText);
                    // Only the first identifier info entry is examined; a null array yields no
                    // preselection.
                    IIdentifierInfo identifierInfo = info != null ? info[0] : null;
                    if (identifierInfo != null && identifierInfo.Flags.HasFlag(IdentifierInfoFlag.ExternalInstance))
                    {
                        // The application's meta object stub is needed to get its full name, which
                        // becomes the prefix of the returned path.
                        IMetaObjectStub appMetaObjStub = APEnvironment.ObjectMgr.GetMetaObjectStub(Host.ProjectHandle, appGuid);
                        string fullApplicationName = APEnvironment.ObjectMgrUtilities.GetFullApplicationName(appMetaObjStub);
                        return string.Format("{0}.{1}", fullApplicationName, instanceText);
                    }
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Resolves the guid of the application owning the edited object and reports whether that
        /// application is known to the online manager and logged in. appGuid is assigned even when
        /// the result is false.
        /// </summary>
        private bool IsParentApplicationOnline(out Guid appGuid)
        {
            appGuid = Common.GetApplicationGuid(Host.ProjectHandle, Host.ObjectGuid);
            IOnlineApplication app = APEnvironment.OnlineMgr.GetApplication(appGuid);
            return (app != null && app.IsLoggedIn);
        }

        /// <summary>
        /// Returns only the instance path of the online preselection. The type text is discarded.
        /// </summary>
        internal string GetInstancePath(long nPosition)
        {
            // GetOnlinePreselection fills both out values; this wrapper keeps only the instance
            // path.
            string stPreselectedType, stInstancePath;
            this.GetOnlinePreselection(nPosition, out stPreselectedType, out stInstancePath);
            return stInstancePath;
        }

        /// <summary>
        /// Replaces the three drawing brushes with colors from the editor theme. When Host is not a
        /// CFCEditor or no theme is found, it falls back to light gray margins, a white page and a
        /// black foreground. Each call creates new brush objects.
        /// </summary>
        internal void RefreshThemedDrawingItems()
        {
            this._pageMarginsBrush = new SolidBrush(ThemeHelper.GetEditorTheme(this.Host as CFCEditor)?.PagedCFCMarginsBackground ?? Color.LightGray);
            this._pageEditAreaBrush = new SolidBrush(ThemeHelper.GetEditorTheme(this.Host as CFCEditor)?.PageBackground ?? Color.White);
            this._standardBrush = new SolidBrush(ThemeHelper.GetEditorTheme(this.Host as CFCEditor)?.PageForeground ?? Color.Black);
        }
        
        #region CellHost

        /// <summary>
        /// Rebuilds the shared context menu so it offers exactly two choices for a dropped text:
        /// insert it as an input or as an output. Any previous items are cleared first. The open
        /// point is stored in a field, and each item carries the text in its Tag.
        /// </summary>
        private void InitDnDInsertDecisionMenu(string text, Point lastOpenPoint)
        {
            _contextMenuStrip.Items.Clear();
            _lastContextMenuOpenPoint = lastOpenPoint;
            ToolStripMenuItem item;
            item = new ToolStripMenuItem();
            // The same text goes into the label format string and into Tag, so the click handler
            // gets the raw text rather than the formatted label.
            item.Text = string.Format(Strings.DragAndDropInsertAsInput_0, text);
            item.Tag = text;
            item.Click += OnInsertDnDAsInput;
            _contextMenuStrip.Items.Add(item);
            item = new ToolStripMenuItem();
            item.Text = string.Format(Strings.DragAndDropInsertAsOutput_0, text);
            item.Tag = text;
            item.Click += OnInsertDnDAsOutput;
            _contextMenuStrip.Items.Add(item);
        }
        #endregion

        #region Insert mode

        /// <summary>
        /// Leaves insert-by-command mode by clearing both the pending item type and the input
        /// assistant text kept on the host.
        /// </summary>
        internal void ResetInsertByCommandMode()
        {
            Host.InsertByCommandItem = ItemType.None;
            Host.InsertByCommandInputAssistantText = null;
        }

        #endregion

        #region Routing

        #region Time intervals until throwing a timeout with optimized routing
        // Time interval until throwing a timeout with optimized routing
        private static readonly TimeSpan MAXIMUM_COMPLEX_ROUTING_TIMESPAN = new TimeSpan(new TimeSpan(TimeSpan.TicksPerSecond).Ticks);
        // Time interval until throwing a timeout when moving a single wire
        private static readonly TimeSpan MAXIMUM_SINGLE_CONNECTION_ROUTING_TIMESPAN = new TimeSpan(new TimeSpan(TimeSpan.TicksPerSecond).Ticks / 10);
        // Minimum time interval until throwing a timeout when using simplistic routing after using advanced routing
        private static readonly TimeSpan MINIMUM_SUBSEQUENT_SIMPLISTIC_ROUTING_TIMESPAN = new TimeSpan(new TimeSpan(TimeSpan.TicksPerSecond).Ticks / 2);
        // Time interval until throwing a timeout with advanced routing
        private static readonly TimeSpan MAXIMUM_ADVANCED_ROUTING_TIMESPAN = new TimeSpan(5 * new TimeSpan(TimeSpan.TicksPerSecond).Ticks);
        // Infinite time interval
        private static readonly TimeSpan INFINITE_TIMESPAN = new TimeSpan(long.MaxValue);
        /// <summary>
        /// Static, so this counter is shared by every adapter instance and not reset per editor.
        /// </summary>
        private static int _nCollisionIndex = 0;

        /// <summary>
        /// Equals one second, built the same way as the routing timeouts above.
        /// </summary>
        private static readonly TimeSpan COLOR_TABLE_RECREATION_TIMESPAN = new TimeSpan(new TimeSpan(TimeSpan.TicksPerSecond).Ticks);

        #endregion
        #endregion

        #region CFC Commands

        /// <summary>
        /// Cut command made from the adapter's copy and delete executors instead of its own logic.
        /// </summary>
        private class CutExecutorImpl : ICommandExecutor
        {
            /// <summary>
            /// Adapter whose CopyExecutor and DeleteExecutor this executor delegates to.
            /// </summary>
            private GfxEdAdapter _adapter;

            internal CutExecutorImpl(GfxEdAdapter adapter)
            {
                // A null adapter would only fail later on the first delegated call, so the
                // constructor rejects it here.
                if (adapter == null)
                {
                    throw new ArgumentNullException("adapter");
                }
                _adapter = adapter;
            }

            #region ICFCCommandExecuter Members

            public bool Can()
            {
                // Cut is allowed only when copying is possible (something is selected) and
                // deleting is allowed too, including the EN/ENO pin and group checks of the delete
                // executor.
                return _adapter.CopyExecutor.Can() && _adapter.DeleteExecutor.Can();
            }

            public bool Is()
            {
                // Cut has no checked state.
                return false;
            }

            public bool OfflineOnly
            {
                get
                {
                    // Cut counts as offline-only if either part is; the delete executor always
                    // reports true, so cut does as well.
                    return _adapter.CopyExecutor.OfflineOnly || _adapter.DeleteExecutor.OfflineOnly;
                }
            }


            /// <summary>
            /// Copy must run before delete: the clipboard collector reads the selected items from
            /// the model, and after the delete actions they would no longer be there. Both parts
            /// send their undoable actions to the same callback.
            /// </summary>
            public void Do(Action<IUndoableAction> action)
            {
                _adapter.CopyExecutor.Do(action);
                _adapter.DeleteExecutor.Do(action);
            }

            #endregion
        }

        /// <summary>
        /// Copy command that puts the current selection on the clipboard. It produces no undoable
        /// actions.
        /// </summary>
        private class CopyExecutorImpl : ICommandExecutor
        {
            private GfxEdAdapter _adapter;

            internal CopyExecutorImpl(GfxEdAdapter adapter)
            {
                if (adapter == null)
                {
                    throw new ArgumentNullException("adapter");
                }
                _adapter = adapter;
            }

            #region ICFCCommandExecuter Members

            public bool Can()
            {
                // Any non-empty selection can be copied, with no check of item type.
                return _adapter.SelectedItems.Length != 0;
            }

            public bool Is()
            {
                return false;
            }

            public bool OfflineOnly
            {
                get
                {
                    return false;
                }
            }

            public void Do(Action<IUndoableAction> action)
            {
                // The collector is built with the adapter so it can see the selection, and then
                // visits the host's reduced implementation object to gather ItemsToCopy.
                CellsClipboardContentCollector collector = new CellsClipboardContentCollector(_adapter);
                _adapter.Host.GetReducedImplementationObject(false).Accept(collector);
                // The format name here must match the one PasteExecutorImpl checks and extracts,
                // or pasted data would not be recognized.
                IDataObject data = _adapter.Host.CreateDataObject(collector.ItemsToCopy, "CFC_GfxEdAdapter");
                // Passing true asks Windows Forms to keep the data on the clipboard after the
                // application exits.
                Clipboard.SetDataObject(data, true);
            }

            #endregion
        }

        /// <summary>
        /// Paste command that reads CFC items from the clipboard, filters them for the target,
        /// moves them to free grid cells, renames clashing connection marks and inserts everything
        /// through undoable actions.
        /// </summary>
        private class PasteExecutorImpl : ICommandExecutor
        {
            private GfxEdAdapter _adapter;

            internal PasteExecutorImpl(GfxEdAdapter adapter)
            {
                if (adapter == null)
                {
                    throw new ArgumentNullException("adapter");
                }
                _adapter = adapter;
            }

            #region ICFCCommandExecuter Members

            public bool Can()
            {

                // Only data in the CFC format enables paste; any other clipboard content leaves it
                // disabled.
                return Clipboard.ContainsData("CFC_GfxEdAdapter");
            }

            public bool Is()
            {
                return false;
            }

            public bool OfflineOnly
            {
                get
                {
                    return true;
                }
            }


            /// <summary>
            /// An item counts as a margin item when it is an ICFCElement2 placed in the left or
            /// right page area. Null and other item types return false.
            /// </summary>
            private bool IsMarginItem(ICFCItem item)
            {
                if (item == null)
                {
                    return false;
                }

                if (item is ICFCElement2)
                {
                    if (((ICFCElement2)item).PageArea == PageArea.Left || ((ICFCElement2)item).PageArea == PageArea.Right)
                    {
                        return true;
                    }
                }

                return false;
            }

            /// <summary>
            /// True only for ICFCElement8 items flagged as routed over two editors.
            /// </summary>
            private bool IsRoutedConnectionMark(ICFCItem item)
            {
                if (item == null)
                    return false;

                return item is ICFCElement8 && (item as ICFCElement8).IsRoutedOver2Editors;
            }

            /// <summary>
            /// Both the type guid and the routed flag must match, so a plain source connection mark
            /// returns false. An empty guid or null item returns false at once.
            /// </summary>
            private bool ItemIsRoutedSourceConnectionMark(Guid typeGuid, ICFCItem item)
            {
                if (typeGuid == Guid.Empty || item == null)
                    return false;

                return typeGuid == APEnvironment.CFCSourceConnectionMarkTypeGuid && IsRoutedConnectionMark(item);
            }

            /// <summary>
            /// Same test as for source marks, but against the sink connection mark type guid.
            /// </summary>
            private bool ItemIsRoutedSinkConnectionMark(Guid typeGuid, ICFCItem item)
            {
                if (typeGuid == Guid.Empty || item == null)
                    return false;

                return typeGuid == APEnvironment.CFCSinkConnectionMarkTypeGuid && IsRoutedConnectionMark(item);
            }


            /// <summary>
            /// Works in ordered stages, and each stage relies on the previous one: filter the
            /// clipboard items, find their top-left grid cell, compute a paste offset, place each
            /// item on a free cell, plan renames for clashing source marks, insert the elements
            /// while recording old-to-new id changes, then add the connections with remapped pin
            /// ids. Connections are handled only after all elements, so every pin they need already
            /// exists and its new id is known.
            /// </summary>
            public void Do(Action<IUndoableAction> action)
            {
                IDataObject data = Clipboard.GetDataObject();
                
                // Null means nothing could be extracted, and then nothing happens at all.
                ICFCItem[] itemsToInsert = _adapter.Host.ExtractFromDataObject(data, "CFC_GfxEdAdapter");
                // Set when pasting margin items into a paged CFC. Margin items then keep their
                // margin column instead of being shifted by the paste offset.
                var areaConflict = false;
                // Set when a routed source connection mark was rejected, so an empty filtered list
                // still replaces the original list.
                var hadInvalidRCMItems = false;
                if (itemsToInsert != null)
                {
                    // Maps ids from the clipboard to the ids given on insertion, for elements and
                    // for pins whose id changed.
                    LDictionary<long, long> oldId2NewId = new LDictionary<long, long>();
                    // Only filled for source connection mark names that clash with names already
                    // in the target.
                    LDictionary<string, string> oldConnMarkName2NewConnMarkName = new LDictionary<string, string>();
                    // Ids of connection marks that are not in a margin, used by the final removal
                    // step in paged mode.
                    LList<long> connMarkIds = new LList<long>();
                    LList<ICFCItem> filteredItemsToInsert = new LList<ICFCItem>();
                    // filter if pasting margin elements into net or net elements into margins and exclude some RCM elements
                    foreach (ICFCItem item in itemsToInsert)
                    {
                        // A non-null SelectedPageIds means a paged CFC is shown. In that mode
                        // items are never dropped here, and margin items only set areaConflict.
                        if (_adapter.Host.SelectedPageIds != null)
                        {
                            // we are in paged cfc
                            if (item is ICFCElement2)
                            {
                                if (((ICFCElement2)item).PageArea == PageArea.Left || ((ICFCElement2)item).PageArea == PageArea.Right)
                                    areaConflict = true;
                            }
                        }
                        else
                        {
                            // Without pages, margin items are dropped. The connection and
                            // routed-mark checks below also sit in this else branch, so they only
                            // run when no page is selected.
                            if (item is ICFCElement2)
                            {
                                if (((ICFCElement2)item).PageArea == PageArea.Left || ((ICFCElement2)item).PageArea == PageArea.Right)
                                {
                                    continue;
                                }
                            }

                            // following filters are independent from paged-cfc mode
                            if (item is ICFCConnection)
                            {
                                // Connections whose source is a remote connection mark, as judged
                                // by Common, are not pasted.
                                if (Common.ConnectionIsWithRemoteSourceConnectionMark(_adapter.Host.ImplementationObject, item as ICFCConnection))
                                    continue;

                                // connections on margin elements are collected in PageArea loop above
                                // here we only check the connections for data exchange between host and RCM-source. this check is also required if we paste into margin
                                ICFCConnection connection = item as ICFCConnection;
                                long sourcePinId, destinationPinId;
                                bool skipConnection = false;
                                sourcePinId = connection.SourcePinId;
                                destinationPinId = connection.DestinationPinId;

                                // Searches the whole unfiltered clipboard list for margin
                                // elements. A connection touching any input or output pin of one
                                // of them is dropped, since those elements were themselves removed
                                // above.
                                foreach (ICFCItem checkedItem in itemsToInsert)
                                {
                                    if (checkedItem is ICFCElement2)
                                    {
                                        // always skip Pins and Sources on margins. If they are not in the itemlist, they are 'read-only' Pins or elements which would already have been removed in above loop
                                        if (((ICFCElement2)checkedItem).PageArea == PageArea.Left || ((ICFCElement2)checkedItem).PageArea == PageArea.Right)
                                        {
                                            foreach (ICFCPin inputPin in ((ICFCElement)checkedItem).Inputs)
                                            {
                                                if (inputPin.Id == sourcePinId || inputPin.Id == destinationPinId)
                                                {
                                                    skipConnection = true;
                                                    // The break leaves only the pin loop; skipConnection
                                                    // then also ends the outer search and drops the
                                                    // connection.
                                                    break;
                                                }
                                                
                                            }
                                            foreach (ICFCPin outputPin in ((ICFCElement)checkedItem).Outputs)
                                            {
                                                if (outputPin.Id == sourcePinId || outputPin.Id == destinationPinId)
                                                {
                                                    skipConnection = true;
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                    if (skipConnection)
                                        break;
                                }
                                if (skipConnection)
                                    continue;
                            }

                            Guid typeGuid;
                            typeGuid = TypeGuidAttribute.FromObject(item).Guid;
                            // A routed source mark outside the margins is refused with a warning
                            // instead of being pasted.
                            if (ItemIsRoutedSourceConnectionMark(typeGuid, item) && !IsMarginItem(item))
                            {
                                APEnvironment.MessageService.Warning(Strings.RCMErrCopyPasteRoutedSrcConnMarkNotImplemented, "Paste");
                                hadInvalidRCMItems = true;
                                continue;
                            }
                        }
                        filteredItemsToInsert.Add(item);
                    }
                    // The filtered list replaces the original when it has items, or when it is
                    // empty because routed marks were refused. If filtering removed everything for
                    // another reason, the original list is used unchanged. For example, two
                    // refused routed source marks leave an empty list, and nothing is inserted.
                    if (filteredItemsToInsert.Count > 0 || filteredItemsToInsert.Count == 0 && hadInvalidRCMItems)
                        itemsToInsert = filteredItemsToInsert.ToArray();
                    // transform elements so they can be inserted at the next free cell position
                    // determine "most left top" element
                    Point minCellCoord = Point.Empty;
                    // Finds the smallest X and the smallest Y over all non-connection items, taken
                    // separately. Elements at (5,7) and (3,9) give (3,7). Point.Empty serves as
                    // the not-yet-set marker.
                    foreach (ICFCItem item in itemsToInsert)
                    {
                        if (item is ICFCConnection)
                            continue;

                        Guid typeGuid = TypeGuidAttribute.FromObject(item).Guid;
                        if ((typeGuid == APEnvironment.CFCSinkConnectionMarkTypeGuid)
                            || (typeGuid == APEnvironment.CFCSourceConnectionMarkTypeGuid))
                        {
                            // Only connection marks outside the margins are kept for the removal
                            // step at the end.
                            if (!IsMarginItem(item))
                                connMarkIds.Add(item.Id);
                        }
                        if (minCellCoord == Point.Empty)
                            minCellCoord = item.Bounds.Location;
                        else
                        {
                            minCellCoord.X = Math.Min(minCellCoord.X, item.Bounds.X);
                            minCellCoord.Y = Math.Min(minCellCoord.Y, item.Bounds.Y);
                        }
                    }

                    // get the paste offset
                    Point currCellCoord = _adapter.PixelToGrid(_adapter.Control.PointToCanvas(new Point(_adapter.GridSize, _adapter.GridSize)));
                    
                    // With exactly one page selected, the target cell is pushed out of the left
                    // margin and the top rows. X becomes at least margin width + 1 and Y at least
                    // 3. For example, a margin width of 4 and a target of (2,1) give (5,3). A
                    // margin width of zero or less falls back to the default.
                    if (_adapter.Host.SelectedPageIds != null && _adapter.Host.SelectedPageIds.Length == 1)
                    {
                        // avoid pasting items or connection marks onto risk area of page margins
                        ICFCPage page = _adapter.Host.ImplementationObject.Find(_adapter.Host.SelectedPageIds[0]) as ICFCPage;
                        // Only checked in debug builds; release builds go on to read MarginWidth
                        // directly.
                        Debug.Assert(page != null);

                        int testMarginWidthInGridSize = page.MarginWidth;
                        if (testMarginWidthInGridSize <= 0)
                            testMarginWidthInGridSize = OptionsHelper.DefaultMarginWidth;
                        currCellCoord.X = Math.Max(testMarginWidthInGridSize + 1, currCellCoord.X);
                        currCellCoord.Y = Math.Max(3, currCellCoord.Y);
                    }
                    // shift and try to prevent that location is already occupied (to avoid pasting into existing element)
                    PELTELOR.ElreVia.Utilities.LList<Rectangle> placedCoords = new PELTELOR.ElreVia.Utilities.LList<Rectangle>();
                    // Moves each item by the difference between its own corner and the top-left
                    // corner, so the group keeps its layout. For example, an item at (8,10) with a
                    // top-left corner of (3,7) and a target of (5,3) lands at (10,6). With an area
                    // conflict, left margin items go to column 1, right margin items to the first
                    // column past the page edit area, and other items keep their coordinates.
                    foreach (ICFCItem item in itemsToInsert)
                    {
                        if (areaConflict)
                        {
                            if (item is ICFCElement2 && ((ICFCElement2)item).PageArea == PageArea.Left)
                            {
                                item.Bounds = new Rectangle(1, item.Bounds.Y, item.Bounds.Width, item.Bounds.Height);
                            }
                            else if (item is ICFCElement2 && ((ICFCElement2)item).PageArea == PageArea.Right)
                            {
                                item.Bounds = new Rectangle(((_adapter.PageSize.Width - _adapter.PageMarginWidth) / _adapter.GridSize) + 1, item.Bounds.Y, item.Bounds.Width, item.Bounds.Height);
                            }
                        }
                        else
                        {
                            item.Bounds = new Rectangle(item.Bounds.X - minCellCoord.X + currCellCoord.X, item.Bounds.Y - minCellCoord.Y + currCellCoord.Y, item.Bounds.Width, item.Bounds.Height);
                        }
                        // Looks for a free spot by checking the top-level cell under the item's
                        // grid position. It stops when no item starts exactly there and, with an
                        // area conflict, this paste has not already used the same rectangle.
                        // Otherwise it steps one cell down, and also one cell right unless an area
                        // conflict must keep the item in its margin column.
                        while (true)
                        {
                            Point sizeOnPixel = _adapter.GridToPixel(new Point(item.Bounds.X, item.Bounds.Y));

                            CFCCell occCell = _adapter.Control.GetCellAt(sizeOnPixel) as CFCCell;
                            // Climbs from a nested cell such as a pin or text to its outermost
                            // parent cell, whose ItemId names the owning element.
                            if (occCell != null)
                                while (occCell.Parent is CFCCell)
                                    occCell = occCell.Parent as CFCCell;
                            ICFCItem occElement = occCell != null ? _adapter.Host.ImplementationObject.Find(occCell.ItemId) : null;

                            if (occElement == null || item.Bounds.Location != occElement.Bounds.Location)
                            {
                                if (!areaConflict || !placedCoords.Contains(item.Bounds))
                                {
                                    break;
                                }
                            }
                            // only in case it is not unique...
                            // this helps, when wire is copied directly on top of itself
                            item.Bounds = new Rectangle(areaConflict ? item.Bounds.X : item.Bounds.X + 1, item.Bounds.Y + 1, item.Bounds.Width, item.Bounds.Height);
                        }
                        // mark positions which will be used during current execution.
                        // --> elements will only "stack" if pasted into area though
                        placedCoords.Add(item.Bounds);
                    }

                    // replace conflicting sink and source connection marks
                    foreach (ICFCItem connMarkItem in itemsToInsert)
                    {
                        Guid typeGuid = TypeGuidAttribute.FromObject(connMarkItem).Guid;
                        // Only source connection marks are checked for name clashes; their first
                        // text holds the mark name. If the helper returns a different unique name
                        // for "A", the map records "A" to that name. Sinks with the same name are
                        // then renamed later so they stay paired with their source.
                        if (connMarkItem is ICFCElement && typeGuid == APEnvironment.CFCSourceConnectionMarkTypeGuid)
                        {
                            string newConnMarkName = ((ICFCText)((ICFCElement)connMarkItem).Texts[0]).Text;
                            string transformedConnMarkName = Common.GetUniqueConnectionMarkName(_adapter.Host.ImplementationObject, newConnMarkName, false);                            
                            
                            if (newConnMarkName != transformedConnMarkName)
                            {
                                oldConnMarkName2NewConnMarkName[newConnMarkName] = transformedConnMarkName;
                            }
                        }
                    }

                    // Inserts each element and records the ids it ends up with. Connections are
                    // not handled in this loop.
                    foreach (ICFCItem insertedItem in itemsToInsert)
                    {
                        if (insertedItem is ICFCElement)
                        {
                            bool isRoutedDstMark = false;
                            bool isRoutedSrcMark = false;
                            Guid connMarkTypeGuid = TypeGuidAttribute.FromObject(insertedItem).Guid;
                            if (connMarkTypeGuid == APEnvironment.CFCSourceConnectionMarkTypeGuid
                                || connMarkTypeGuid == APEnvironment.CFCSinkConnectionMarkTypeGuid)
                            {
                                // detect if routed
                                if (ItemIsRoutedSinkConnectionMark(connMarkTypeGuid, insertedItem))
                                {
                                    // Routed sink marks keep their name and are registered with
                                    // the routed handler after insertion.
                                    isRoutedDstMark = true;
                                }
                                else
                                {
                                    //patch element instance name
                                    string connMarkName = ((ICFCText)((ICFCElement)insertedItem).Texts[0]).Text;
                                    string transformedConnMarkName;
                                    // Renames both non-routed sinks and sources that share a
                                    // clashing name, so the pair stays linked under the new name.
                                    if (oldConnMarkName2NewConnMarkName.TryGetValue(connMarkName, out transformedConnMarkName))
                                    {
                                        ((ICFCText)((ICFCElement)insertedItem).Texts[0]).Text = transformedConnMarkName;
                                    }
                                    if (ItemIsRoutedSourceConnectionMark(connMarkTypeGuid, insertedItem))
                                    {
                                        isRoutedSrcMark = true;
                                    }
                                }
                            }

                            ICFCElement element = (ICFCElement)insertedItem;
                            // update in/outputs and element insertedItem
                            var pinIds = new long[element.Inputs.Count + element.Outputs.Count];
                            // The element and pin ids are read before insertion because the insert
                            // action may change them, and the comparison afterwards needs the old
                            // values.
                            var oldInsIdNumber = insertedItem.Id;
                            // Inputs come first and outputs after them in pinIds. For example, 2
                            // inputs and 1 output give [in0, in1, out0], so output i is at index i
                            // + Inputs.Count.
                            for (int i = 0; i < element.Inputs.Count; i++)
                            {
                                pinIds[i] = element.Inputs[i].Id;
                            }
                            for (int i = 0; i < element.Outputs.Count; i++)
                            {
                                pinIds[i + element.Inputs.Count] = element.Outputs[i].Id;
                            }
                            // The action goes through the callback, so it is undoable. The
                            // element's ids are read again afterwards to see what changed.
                            action.Invoke(new TopologicalInsertAction(_adapter.Host, element));
                            // The element id is always mapped, even when it did not change. Pin
                            // ids are only mapped when they changed.
                            oldId2NewId[oldInsIdNumber] = insertedItem.Id;
                            for (int i = 0; i < element.Inputs.Count; i++)
                            {
                                if (element.Inputs[i].Id != pinIds[i])
                                {
                                    oldId2NewId[pinIds[i]] = element.Inputs[i].Id;
                                }
                            }

                            for (int i = 0; i < element.Outputs.Count; i++)
                            {
                                if (element.Outputs[i].Id != pinIds[i + element.Inputs.Count])
                                {
                                    oldId2NewId[pinIds[i + element.Inputs.Count]] = element.Outputs[i].Id;
                                }
                            }
                            if (isRoutedDstMark)
                            {
                                // The inserted element is looked up again by its new id before it
                                // is given to the routed handler.
                                RoutedConnectionMarkHandler.AddSink(_adapter.Host.ImplementationObject.Find(element.Id) as ICFCElement8);
                            }
                            else if (isRoutedSrcMark)
                            {
                                // A routed source gets a global variable declaration built from
                                // the object guid, its possibly renamed mark name and its stored
                                // variable type. The qualified name is written back to the mark
                                // before the handler registers it.
                                var cmSource = _adapter.Host.ImplementationObject.Find(element.Id) as ICFCElement8; // RCM-Source!!!
                                var gvlVarDecl = new GvlVarDecl(_adapter.Host.ObjectGuid.ToString(), ((ICFCText)((ICFCElement)insertedItem).Texts[0]).Text, cmSource.RoutedConnMarkGlobalVariableType);
                                cmSource.RoutedConnMarkGlobalVariableName = gvlVarDecl.QualifiedName;
                                RoutedConnectionMarkHandler.AddSource(cmSource, gvlVarDecl);                                
                            }
                        }
                    }
                    foreach (ICFCItem insertedItem in itemsToInsert)
                    {
                        if (insertedItem is ICFCConnection)
                        {
                            long sourcePinId, destinationPinId;
                            sourcePinId = ((ICFCConnection)insertedItem).SourcePinId;
                            destinationPinId = ((ICFCConnection)insertedItem).DestinationPinId;
                            // use remaped ids if whe have them
                            long oldSrcPinId = oldId2NewId.ContainsKey(sourcePinId) ? oldId2NewId[sourcePinId] : sourcePinId;
                            long oldDstPinId = oldId2NewId.ContainsKey(destinationPinId) ? oldId2NewId[destinationPinId] : destinationPinId;

                            var pin1 = _adapter.Host.ImplementationObject.Find(oldSrcPinId) as ICFCPin;
                            var pin2 = _adapter.Host.ImplementationObject.Find(oldDstPinId) as ICFCPin;
                            // These asserts only fire in debug builds; in release builds a missing
                            // pin is assigned as null.
                            Debug.Assert(pin1 != null);
                            Debug.Assert(pin2 != null);

                            ((ICFCConnection)insertedItem).SourcePin = pin1;
                            ((ICFCConnection)insertedItem).DestinationPin = pin2;

                            action.Invoke(new AddAction(_adapter.Host, insertedItem, -1, true));
                        }
                    }
                    // if pasting margin items into net, transform net-only items to margin items
                    if (_adapter.Host.SelectedPageIds != null && !areaConflict)
                    {
                        for (int i = 0; i < connMarkIds.Count; i++)
                        {
                            // replace the ids of the remapped items (not really necessary for margin element connections but for coherence)
                            if (oldId2NewId.ContainsKey(connMarkIds[i]))
                            {
                                connMarkIds[i] = oldId2NewId[connMarkIds[i]];
                            }
                        }
                        Common.RemoveConnectionMarks(action, _adapter.Host, connMarkIds);

                        foreach (long delItemId in connMarkIds)
                        {
                            // The Find check avoids a second removal of marks that
                            // RemoveConnectionMarks has already taken out.
                            if (_adapter.Host.ImplementationObject.Find(delItemId) != null)
                                action.Invoke(new RemoveAction(_adapter.Host, new long[] { delItemId }, true));
                        }
                    }
                }
            }

            #endregion
        }

        /// <summary>
        /// Delete command for the current selection. It refuses EN/ENO pins of a box unless the
        /// connection attached to them is selected too.
        /// </summary>
        private class DeleteExecutorImpl : ICommandExecutor
        {
            private GfxEdAdapter _adapter;

            internal DeleteExecutorImpl(GfxEdAdapter adapter)
            {
                if (adapter == null)
                {
                    throw new ArgumentNullException("adapter");
                }
                _adapter = adapter;
            }

            #region ICFCCommandExecuter Members

            public bool Can()
            {
                // Needs a non-empty selection and no selected group before any item is checked.
                bool can = _adapter.SelectedItems.Length != 0 && !_adapter.SelectedGroup.HasValue;
                if (can)
                {
                    foreach (long item in _adapter.SelectedItems)
                    {
                        ICFCItem cfc = _adapter.Host.ImplementationObject.Find(item);
                        // Applies only to items owned by an element, such as pins and texts. An
                        // EN/ENO pin or text may be deleted only when it is an endpoint of a
                        // selected connection. The loop stops at the first refused item.
                        if (cfc != null && cfc.OwningList != null && cfc.OwningList.Owner is ICFCElement)
                        {
                            // remove connection for en/eno pin on schaltbox: not allowed
                            can = (!IsEnEnoPin(cfc) || IsInSelectedConnection(item));
                        }
                        if (!can)
                            break;
                    }
                }
                return can;

            }

            public bool Is()
            {
                return false;
            }

            public bool OfflineOnly
            {
                get
                {
                    return true;
                }
            }

            public void Do(Action<IUndoableAction> action)
            {
                // If any selected item is a routed connection mark, the routed-mark removal is
                // queued before the general removal, while the items still exist. Both receive the
                // same selection.
                if (_adapter.SelectedItems.Select(item => _adapter.Host.ImplementationObject.Find(item)).OfType<ICFCElement8>().Any(p => p.IsRoutedOver2Editors))
                {
                    action.Invoke(new RemoveRoutedConnMarkAction(_adapter.Host, _adapter.SelectedItems, true));
                }
                action.Invoke(new RemoveAction(_adapter.Host, _adapter.SelectedItems, true));
            }
            /// <summary>
            /// True for "EN" or "ENO" in any letter case; null text returns false.
            /// </summary>
            private bool IsEnEnoText(ICFCText text)
            {
                if (text != null)
                {
                    if (text.Text.Equals("EN", StringComparison.InvariantCultureIgnoreCase) ||
                        text.Text.Equals("ENO", StringComparison.InvariantCultureIgnoreCase))
                        return true;

                    return false;
                }
                return false;

            }
            /// <summary>
            /// Finds the label text belonging to a pin by its position: input i uses Texts[i], and
            /// output i uses Texts[Inputs.Count + i]. For example, with 3 inputs, output 1 uses
            /// Texts[4]. Owners that do not have and use EN/ENO return false at once.
            /// </summary>
            private bool IsEnEnoPin(ICFCItem item)
            {
                ICFCElement owner = item.OwningList.Owner as ICFCElement;
                if (!owner.HasEnEno || !owner.EnEno)
                    return false;

                ICFCText text = null;
                if (item is ICFCPin)
                {
                    ICFCPin pin = item as ICFCPin;
                    if (pin.Direction == PinDirection.Input)
                    {
                        int index = owner.Inputs.IndexOf(pin);
                        if (index > -1)
                        {
                            text = owner.Texts[index] as ICFCText;
                        }
                    }
                    else
                    {
                        int index = owner.Outputs.IndexOf(pin);
                        if (index > -1)
                        {
                            text = owner.Texts[owner.Inputs.Count + index] as ICFCText;
                        }
                    }
                }
                else if (item is ICFCText)
                {
                    text = item as ICFCText;
                }
                return (text != null && IsEnEnoText(text));
            }

            /// <summary>
            /// True when the given id is the source or destination pin id of any connection in the
            /// adapter's current selection.
            /// </summary>
            private bool IsInSelectedConnection(long selectedItemID)
            {
                System.Collections.Generic.IEnumerable<ICFCConnection> conncetions = _adapter.GetSelectedConnections();
                foreach (ICFCConnection conncetion in conncetions)
                {
                    if (conncetion.DestinationPinId == selectedItemID
                        || conncetion.SourcePinId == selectedItemID)
                        return true;
                }
                return false;
            }
            #endregion
        }

        /// <summary>
        /// Command that prepares the selected boxes for forcing through PrepareForceValueAction.
        /// The stored callback is passed to that action unchanged and is not checked for null.
        /// </summary>
        private class PrepareBoxForForceExecutorImpl : ICommandExecutor
        {
            private GfxEdAdapter _adapter;
            Func<string, bool> _callbackFunc;

            internal PrepareBoxForForceExecutorImpl(GfxEdAdapter adapter, Func<string, bool> callback)
            {
                if (adapter == null)
                {
                    throw new ArgumentNullException("adapter");
                }
                _adapter = adapter;
                _callbackFunc = callback;
            }

            public bool OfflineOnly
            {
                get
                {
                    return true;
                }
            }

            public bool Can()
            {
                // Enablement is decided entirely by Common.CanPrepareBoxForForce for this adapter.
                return Common.CanPrepareBoxForForce(_adapter);
            }

            public void Do(Action<IUndoableAction> action)
            {
                action.Invoke(new PrepareForceValueAction(
                    _adapter.Host,
                    _adapter.SelectedItems,
                    _callbackFunc));
            }

            /// <summary>
            /// The checked state comes from the first selected item only: true if it is a forced
            /// ICFCElement6. The result is false for any other item or an empty selection.
            /// </summary>
            public bool Is()
            {
                foreach (long itemId in _adapter.SelectedItems)
                {
                    ICFCItem item = _adapter.Host.ImplementationObject.Find(itemId);
                    return (item as ICFCElement6)?.Forced ?? false;
                }
                return false;
            }
        }

        /// <summary>
        /// Command that toggles negation of the selected pins through NegateAction.
        /// </summary>
        private class NegateExecutorImpl : ICommandExecutor
        {
            private GfxEdAdapter _adapter;

            internal NegateExecutorImpl(GfxEdAdapter adapter)
            {
                if (adapter == null)
                {
                    throw new ArgumentNullException("adapter");
                }
                _adapter = adapter;
            }

            #region ICFCCommandExecuter Members

            /// <summary>
            /// Non-pin items are skipped, and the first pin found decides the result: false if it
            /// belongs to a sink or source connection mark, otherwise true. A selection without
            /// pins returns false.
            /// </summary>
            public bool Can()
            {
                foreach (long item in _adapter.SelectedItems)
                {
                    ICFCItem cfcItem = _adapter.Host.ImplementationObject.Find(item);
                    if (cfcItem is ICFCPin)
                    {
                        if (cfcItem != null && cfcItem.OwningList != null && cfcItem.OwningList.Owner != null)
                        {
                            Guid typeGuid = TypeGuidAttribute.FromObject(cfcItem.OwningList.Owner as ICFCItem).Guid;
                            if (typeGuid == APEnvironment.CFCSinkConnectionMarkTypeGuid
                                || typeGuid == APEnvironment.CFCSourceConnectionMarkTypeGuid)
                            {
                                return false;
                            }
                        }
                        return true;
                    }
                }
                return false;
            }

            /// <summary>
            /// Checked only when the selection has at least one pin and every selected pin is
            /// negated. One non-negated pin makes it false. Non-pin items are ignored.
            /// </summary>
            public bool Is()
            {
                bool pinFound = false;
                foreach (long item in _adapter.SelectedItems)
                {
                    ICFCItem cfcItem = _adapter.Host.ImplementationObject.Find(item);
                    if (cfcItem is ICFCPin)
                    {
                        if (((ICFCPin)cfcItem).Negated)
                        {
                            pinFound = true;
                        }
                        else
                        {
                            return false;
                        }
                    }
                }
                return pinFound;
            }

            public bool OfflineOnly
            {
                get
                {
                    return true;
                }
            }

            public void Do(Action<IUndoableAction> action)
            {
                // Passes the whole selection to NegateAction, including any non-pin items.
                action.Invoke(new NegateAction(_adapter.Host, _adapter.SelectedItems));
            }

            #endregion
        }

        private partial class ConnectSelectedPinsExecutorImpl : ICommandExecutor
        {
            private GfxEdAdapter _adapter;
        }
    }
    #endregion
}
