/*
 * Decides, while something is dragged over the CFC canvas, which drop effect to show and where to
 * draw insertion hints. It also builds undoable actions that add a pin-to-pin connection.
 * SetDragDropEffects turns the drag's screen position into client, canvas, grid-snapped canvas and
 * grid coordinates, then picks a handler by the kind of data dragged: a toolbox item, canvas
 * cells, a pin cell, navigator data, editor selection data or plain text. The handlers share the
 * _dndRearrangeBoxPinsStart and _dndRearrangeBoxPinsEnd fields, which mark where a reordered box
 * pin would land, and read state on DragAndDropHelper.Singleton that tells a drag begun in another
 * editor from one begun here. EstablishConnection passes the removal of an existing connection to
 * the destination pin through the same action callback as the addition, so the caller receives the
 * removal first.
 */
namespace PELTELOR.ElreVia.CFCEditor
{
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;
    using PELTELOR.ElreVia.CFCObject;
    using PELTELOR.ElreVia.Compiler;
    using PELTELOR.ElreVia.Controls;
    using PELTELOR.ElreVia.Controls.Controls;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.Core.UndoManager;
    using PELTELOR.ElreVia.Core.Utilities;
    using PELTELOR.ElreVia.Engine;
    using PELTELOR.ElreVia.ImplementationObject;
    using PELTELOR.ElreVia.InputAssistant;
    using PELTELOR.ElreVia.LanguageModelUtilities;
    using PELTELOR.ElreVia.MessageService;
    using PELTELOR.ElreVia.Online;
    using PELTELOR.ElreVia.OptionStorage;
    using PELTELOR.ElreVia.PInvoke;
    using PELTELOR.ElreVia.ProjectCompare;
    using PELTELOR.ElreVia.Utilities;

    #endregion

    #region Declarations

    /// <summary>
    /// Implements ICFCViewModel for the GfxEd adapter layer (a.k.a. everyting around GfxControl).
    /// </summary>
    internal partial class GfxEdAdapter : ICFCViewModel, IDisposable, ICFCRoutedViewModel
    {
        #region Methods

        /// <summary>
        /// Looks through the implementation object's items for a connection whose destination pin
        /// is the given pin, and hands a RemoveAction for it to the callback, which decides what is
        /// done with the action. The search stops at the first match, so at most one connection is
        /// collected per call. If none is found, the callback is not invoked.
        /// </summary>
        internal void RemoveExistingConnection(ICFCPin destinationPin, Action<IUndoableAction> action)
        {
            List<ICFCConnection> connectionList = new List<ICFCConnection>();
            foreach (object obj in Host.ImplementationObject.Items)
            {
                if (obj is ICFCConnection cfcConnection && cfcConnection.DestinationPin == destinationPin)
                {
                    connectionList.Add(cfcConnection);
                    break;
                }
            }
            foreach (ICFCConnection cfcConnection in connectionList)
            {
                if (cfcConnection == null)
                    continue;
                action.Invoke(new RemoveAction(Host, new long[] { cfcConnection.Id }, true, false));
            }
        }

        /// <summary>
        /// Builds a new connection from sourcePin to destinationPin and passes an AddAction for it
        /// to the callback. The removal of any connection already ending at destinationPin is
        /// passed first. The new connection's pins are set here, before the AddAction is created.
        /// </summary>
        internal void EstablishConnection(ICFCPin sourcePin, ICFCPin destinationPin, Action<IUndoableAction> action)
        {
            RemoveExistingConnection(destinationPin, action);
            ICFCConnection iCFCConnection = APEnvironment.CreateCFCConnection();
            ICFCItem5 owner1 = sourcePin.OwningList.Owner as ICFCItem5;
            ICFCItem5 owner2 = destinationPin.OwningList.Owner as ICFCItem5;
            // The new connection joins an element group only when both pin owners are grouped
            // elements with the same group id. For example, owners in groups 4 and 4 give the
            // connection group 4, while groups 4 and 5, or one ungrouped owner, leave it
            // ungrouped. ElementGroupId.Value is read only after IsPartOfAGroup is true for both
            // owners.
            if (owner1 != null && owner1 is ICFCElement && owner1.IsPartOfAGroup && owner2 != null && owner2 is ICFCElement && owner2.IsPartOfAGroup && owner1.ElementGroupId.Value == owner2.ElementGroupId.Value && iCFCConnection is ICFCItem5)
                ((ICFCItem5)iCFCConnection).ElementGroupId = owner1.ElementGroupId;
            // When the source pin belongs to an element, that element's connections are taken out
            // of the routing table of Host.RoutingImplementationObject before the new connection
            // is added.
            if (sourcePin.OwningList.Owner is ICFCElement)
                Common.RemoveAllAssociatedConnectionsOutOfRoutingTable(Host.RoutingImplementationObject, sourcePin.OwningList.Owner as ICFCElement);
            Debug.Assert(iCFCConnection != null);
            iCFCConnection.SourcePin = sourcePin;
            iCFCConnection.DestinationPin = destinationPin;
            // Both pins are invalidated by id so the canvas redraws them once the connection
            // changes.
            if (sourcePin != null)
                Invalidate(sourcePin.Id, false);
            if (destinationPin != null)
                Invalidate(destinationPin.Id, false);
            // The AddAction is handed over last, so a caller that records actions in order gets
            // the removal before the addition.
            action.Invoke(new AddAction(Host, iCFCConnection, -1, false, true));
        }

        /// <summary>
        /// Entry point for drag-over feedback. The DragEventArgs position is in screen coordinates.
        /// It is converted to client coordinates, then to canvas coordinates, snapped to the grid
        /// and finally expressed in grid units. The effect is reset to None first, so any path that
        /// returns early or whose checks fail leaves the drop rejected.
        /// </summary>
        private void SetDragDropEffects(DragEventArgs dea)
        {
            Point position = new Point(dea.X, dea.Y);
            Point clientPosition = Control.PointToClient(position);
            Point pointCanvas = Control.PointToCanvas(clientPosition);
            Point pointCanvasSnappedToGrid = SnapToGrid(pointCanvas);
            Point pointGrid = PixelToGrid(pointCanvasSnappedToGrid);
            var tbi = Host.ToolBoxItemFromDataObject(dea.Data);
            dea.Effect = DragDropEffects.None;
            bool bIn2ndEditor = false;
            // A non-empty begin-drag guid that differs from this editor's object guid means the
            // drag started in another editor. An empty guid is treated as a drag begun here.
            if (DragAndDropHelper.Singleton.DnDBeginDragObjectGuid != Guid.Empty && DragAndDropHelper.Singleton.DnDBeginDragObjectGuid != Host.ObjectGuid)
            {
                bIn2ndEditor = true;
            }
            // The order of tests matters: a toolbox item wins over any data payload. ItemType.None
            // and Selection fall through to the data-format checks below.
            if (tbi != ItemType.None && tbi != ItemType.Selection)
            {
                this.SetDragDropEffectsProcessPointerTool(pointCanvasSnappedToGrid, pointCanvas, tbi, dea);
            }
            else if (dea.Data.GetDataPresent(typeof(LList<GfxCell>)))
            {
                this.SetDragDropEffectsProcessGfxCells(pointCanvasSnappedToGrid, pointGrid, pointCanvas, bIn2ndEditor, dea);
            }
            else if (dea.Data.GetDataPresent(typeof(CFCPinCell)))
            {
                this.SetDragDropEffectsProcessPinCells(pointCanvasSnappedToGrid, pointCanvas, dea);
            }
            else if (dea.Data.GetDataPresent("NavigatorDragData"))
            {
                this.SetDragDropEffectsProcessNavigatorData(pointCanvasSnappedToGrid, pointGrid, dea);
            }
            else if (dea.Data.GetDataPresent("AP_EditorSelectionData"))
            {
                this.SetDragDropEffectsProcessDeclarationData(pointCanvasSnappedToGrid, pointGrid, dea);
            }
            else
            {
                // Plain string data is the last fallback. Any other format keeps the None effect
                // set above.
                if (!dea.Data.GetDataPresent(typeof(string)))
                    return;
                this.SetDragDropEffectsProcessStringData(pointCanvasSnappedToGrid, dea);
            }
        }

        /// <summary>
        /// Handles items dragged from the toolbox. The snapped point picks the cell under the
        /// cursor, and pointCanvasNoGrid is the raw canvas point used for the area tests. Most item
        /// kinds are accepted only on empty canvas, while elements and box elements need a cell
        /// under the cursor.
        /// </summary>
        private void SetDragDropEffectsProcessPointerTool(Point pointCanvas, Point pointCanvasNoGrid, ItemType tbi, DragEventArgs dea)
        {
            var cell = Control.GetCellAt(pointCanvas);
            switch (tbi)
            {
                case ItemType.MarginOut:
                case ItemType.MarginIn:
                case ItemType.AnnotationObjTextBox:
                case ItemType.MediaObj:
                case ItemType.SFCStep:
                case ItemType.IEC_Label:
                case ItemType.ParameterList:
                case ItemType.SFCTransition:
                case ItemType.SFCJump:
                    // No extra test rectangle is used here. These kinds are accepted on an empty
                    // spot when there is no dangling area or the point lies inside it.
                    if (this.TestHoveredTargetArea(cell, pointCanvasNoGrid, true, Rectangle.Empty))
                    {
                        dea.Effect = DragDropEffects.Copy;
                    }
                    break;
                case ItemType.InputInMargin:
                    // Margin inputs and outputs also pass when the point lies in the margin strip
                    // that GetTestRectOfItemType returns for their type.
                    if (this.TestHoveredTargetArea(cell, pointCanvasNoGrid, true, GetTestRectOfItemType(tbi)))
                    {
                        dea.Effect = DragDropEffects.Copy;
                    }
                    break;
                case ItemType.OutputInMargin:
                    if (this.TestHoveredTargetArea(cell, pointCanvasNoGrid, true, GetTestRectOfItemType(tbi)))
                    {
                        dea.Effect = DragDropEffects.Copy;
                    }
                    break;
                case ItemType.AnnotationObjFreeFloating:
                    dea.Effect = DragDropEffects.Copy;
                    break;
                // Elements and box elements are accepted only when the snapped point hits an
                // existing cell.
                case ItemType.ELEMENT:
                case ItemType.BOXELEMENT:
                    if (cell != null)
                    {
                        dea.Effect = DragDropEffects.Copy;
                    }
                    break;
                case ItemType.LabelInMargin:
                    // Labels and jumps in margins pass false, so the dangling area itself does not
                    // count. Only the margin strip, or having no dangling area at all, allows the
                    // drop.
                    if (this.TestHoveredTargetArea(cell, pointCanvasNoGrid, false, GetTestRectOfItemType(tbi)))
                    {
                        dea.Effect = DragDropEffects.Copy;
                    }
                    break;
                case ItemType.JumpInMargin:
                    if (this.TestHoveredTargetArea(cell, pointCanvasNoGrid, false, GetTestRectOfItemType(tbi)))
                    {
                        dea.Effect = DragDropEffects.Copy;
                    }
                    break;
                case ItemType.Selection:
                    break;
            }
            // Runs after the switch and overrides its result. When selected page ids are known and
            // there is not exactly one, no drop is allowed. A null SelectedPageIds leaves the
            // switch's effect in place.
            if (Host.SelectedPageIds != null && Host.SelectedPageIds.Length != 1)
            {
                dea.Effect = DragDropEffects.None;
                return;
            }
        }

        /// <summary>
        /// Handles cells dragged within or between editors. Move is assumed first. It is replaced
        /// by None when the control refuses to place the dangling cells at the snapped point or
        /// when Host.OnlineState.InstancePath is non-empty. The branches below may set the effect
        /// again.
        /// </summary>
        private void SetDragDropEffectsProcessGfxCells(Point pointCanvas, Point pointGrid, Point pointCanvasNoGrid, bool bIn2ndEditor, DragEventArgs dea)
        {
            dea.Effect = DragDropEffects.Move;
            LList<GfxCell> danglingList = (LList<GfxCell>)dea.Data.GetData(typeof(LList<GfxCell>));
            System.Diagnostics.Debug.Assert(danglingList != null);
            if (!Control.SetDanglingCells(danglingList.ToArray(), pointCanvas) || !string.IsNullOrEmpty(Host.OnlineState.InstancePath))
            {
                dea.Effect = DragDropEffects.None;
            }
            // When the drag snaps to X or carries an input or output in a margin, the overlap
            // rules decide. Otherwise, a single selected cell with an empty instance path gets its
            // own handling.
            if (DragAndDropHelper.Singleton.DnDSnapToX || DragAndDropHelper.Singleton.DnDInOrOutputInMargin)
            {
                SetDragDropEffectsSubProcessGfxCellsCheckOverlapingRestrictions(pointCanvas, danglingList, dea);
            }
            else if (Control.SelectedCells?.Count == 1 && string.IsNullOrEmpty(Host.OnlineState.InstancePath))
            {
                GfxCell cell = Control.SelectedCells[0];
                // A text cell dragged inside the same editor goes to pin reordering. From a second
                // editor it is handled like any single item.
                if (cell is CFCSynEdTextCell && !bIn2ndEditor)
                {
                    SetDragDropEffectsSubProcessGfxCellsHandleCFCSynEdTextCells(cell as CFCSynEdTextCell, pointCanvasNoGrid, dea);
                }
                else
                {
                    SetDragDropEffectsSubProcessDragSingleItem(pointCanvas, pointGrid, dea, cell as CFCBoxElementCell);
                    // The pin-reorder marker is cleared and the control redrawn, so a marker from
                    // an earlier drag-over does not stay visible.
                    _dndRearrangeBoxPinsStart = System.Drawing.Point.Empty;
                    _dndRearrangeBoxPinsEnd = System.Drawing.Point.Empty;
                    this.Control.Refresh();
                }
            }
        }

        /// <summary>
        /// Checks every existing canvas cell against every dragged cell offset by the snapped drop
        /// point. Outside margin mode, any intersection with a different cell sets None. In margin
        /// mode, the margin helper decides. The inner break only ends the dragged-cell loop for the
        /// current existing cell. Nothing here sets the effect back once it is None.
        /// </summary>
        private void SetDragDropEffectsSubProcessGfxCellsCheckOverlapingRestrictions(Point pointCanvas, LList<GfxCell> danglingList, DragEventArgs dea)
        {
            bool bBreak = false;
            foreach (GfxCell cell in Control.Cells)
            {
                foreach (GfxCell danglingCell in danglingList)
                {
                    // Dangling cell bounds are relative to the drop point. For example, a cell at
                    // (20, 10) of size 40x30 dropped at (100, 200) is tested at (120, 210, 40,
                    // 30).
                    Rectangle danglingCellBounds = new Rectangle(danglingCell.AbsoluteBounds.X + pointCanvas.X, danglingCell.AbsoluteBounds.Y + pointCanvas.Y, danglingCell.Width, danglingCell.Height);
                    if (DragAndDropHelper.Singleton.DnDInOrOutputInMargin)
                    {
                        if (SetDragDropEffectsSubProcessSubGfxCellsCheckOverlapingRestrictionsInMargins(cell, danglingCell, danglingCellBounds, ref bBreak, dea))
                        { break; }
                    }
                    else if (cell != danglingCell)
                    {
                        if (cell.Bounds.IntersectsWith(danglingCellBounds))
                        {
                            dea.Effect = DragDropEffects.None;
                            bBreak = false;
                            break;
                        }
                    }
                }
                if (bBreak)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Margin-mode overlap test for one pair. A dragged cell compared with itself is skipped.
        /// An intersection is tolerated when some selected cell also intersects the dragged bounds.
        /// Otherwise the effect becomes None and true is returned, so the caller stops checking
        /// this existing cell.
        /// </summary>
        private bool SetDragDropEffectsSubProcessSubGfxCellsCheckOverlapingRestrictionsInMargins(GfxCell existingCell, GfxCell danglingCell, Rectangle danglingCellBounds, ref bool brk, DragEventArgs dea)
        {
            if (existingCell != danglingCell)
            {
                if (existingCell.Bounds.IntersectsWith(danglingCellBounds))
                {
                    bool overlapsOnlyWithSelected = false;
                    // Selected cells are tested by AbsoluteBounds, while the existing cell above
                    // is tested by Bounds.
                    foreach (var selCell in Control.SelectedCells)
                    {
                        if (selCell.AbsoluteBounds.IntersectsWith(danglingCellBounds))
                        {
                            overlapsOnlyWithSelected = true;
                        }
                    }
                    //if the element overlaps only with selected elements, no problem. Every other overlap is not ok.
                    if (!overlapsOnlyWithSelected)
                    {
                        dea.Effect = DragDropEffects.None;
                        brk = false;
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Pin reordering only applies to text cells whose parent is a box element cell. Other text
        /// cells leave the effect as the caller set it.
        /// </summary>
        private void SetDragDropEffectsSubProcessGfxCellsHandleCFCSynEdTextCells(CFCSynEdTextCell draggedTextCell, Point pointCanvasNoGrid, DragEventArgs dea)
        {
            CFCBoxElementCell parentBox = draggedTextCell?.Parent as CFCBoxElementCell;
            if (parentBox != null)
            {
                SetDragDropEffectsSubProcessGfxCellsHandleCFCSynEdTextCellsWithParentBox(draggedTextCell, parentBox, pointCanvasNoGrid, dea);
            }
        }

        /// <summary>
        /// Works out whether a dragged pin text may be dropped inside its own box. The cursor must
        /// lie inside the box or in a band one text-cell high just below it. A target text of the
        /// same kind (input or output) under the cursor gives Move with a marker at that text.
        /// Without a target, a point in the band below the box gives Move with a marker below the
        /// last text of that kind. Every other case clears the marker, sets None and redraws.
        /// </summary>
        private void SetDragDropEffectsSubProcessGfxCellsHandleCFCSynEdTextCellsWithParentBox(CFCSynEdTextCell draggedTextCell, CFCBoxElementCell parentBox, Point pointCanvasNoGrid, DragEventArgs dea)
        {
            Debug.Assert(parentBox != null);
            CFCSynEdTextCell targetTextCell = null;
            if (IsPointWithinBox(draggedTextCell, parentBox, pointCanvasNoGrid))
            {
                long elementId = parentBox.ItemId;
                ICFCElement element = Host.ImplementationObject.Find(elementId) as ICFCElement;
                if (element != null)
                {
                    // The test rectangle is in box-relative coordinates. It starts one text width
                    // left of the cursor and is two text widths wide and half a text high. For
                    // example, cursor (150, 90), box at (100, 50) and text 40x20 give (10, 40, 80,
                    // 10).
                    Rectangle rect = new Rectangle(pointCanvasNoGrid.X - parentBox.Location.X - draggedTextCell.Size.Width, pointCanvasNoGrid.Y - parentBox.Location.Y, draggedTextCell.Size.Width * 2, draggedTextCell.Size.Height / 2);
                    // Texts is treated as inputs first, then outputs, by the range tests that
                    // follow. A value of -1 means the dragged text is not in the list.
                    int draggedPositionInList = element.Texts.IndexOf(draggedTextCell.ItemId);
                    Rectangle elementBox = SetDragDropEffectsSubProcessGfxCellsHandleCFCSynEdTextCellsGetMatchingTargetcell(element, parentBox, rect, ref draggedPositionInList, ref targetTextCell, out int targetPositionInList, out GfxCellParameters param);
                    // A found target is what makes this branch apply. elementBox holds the bounds
                    // of the last text cell examined.
                    if (elementBox != Rectangle.Empty && targetTextCell != null)
                    {
                        SetDragDropEffectsSubProcessGfxCellsHandleMovingWithinBox(elementBox, parentBox, draggedPositionInList, targetPositionInList, param, dea);
                        return;
                    }
                    if (targetTextCell == null)
                    {
                        // The band below the box runs from its bottom edge to one dragged-text
                        // height further. For example, box top 50, height 100 and text height 20
                        // accept Y from 150 to 169.
                        if ((pointCanvasNoGrid.Y >= parentBox.Location.Y + parentBox.Height) && (pointCanvasNoGrid.Y < parentBox.Location.Y + parentBox.Height + draggedTextCell.Height))
                        {
                            SetDragDropEffectsSubProcessGfxCellsHandleMovingBelowBox(draggedTextCell, element, parentBox, dea);
                            return;
                        }
                    }
                    _dndRearrangeBoxPinsStart = System.Drawing.Point.Empty;
                    _dndRearrangeBoxPinsEnd = System.Drawing.Point.Empty;
                    dea.Effect = DragDropEffects.None;
                    this.Control.Refresh();
                }
            }
            else
            {
                _dndRearrangeBoxPinsStart = System.Drawing.Point.Empty;
                _dndRearrangeBoxPinsEnd = System.Drawing.Point.Empty;
                dea.Effect = DragDropEffects.None;
                this.Control.Refresh();
            }
        }

        /// <summary>
        /// Scans the box's text cells for one that intersects testRect. A match is accepted only
        /// when the dragged and target texts are both inputs or both outputs; it sets
        /// targetTextCell, the matching flag and returns that cell's bounds. Mixed pairs are
        /// skipped and scanning goes on. With no match, targetPositionInList holds the index of the
        /// last intersecting text or -1, and the rectangle is the bounds of the last text cell
        /// scanned.
        /// </summary>
        private Rectangle SetDragDropEffectsSubProcessGfxCellsHandleCFCSynEdTextCellsGetMatchingTargetcell(ICFCElement element, CFCBoxElementCell parentBox, Rectangle testRect, ref int draggedPositionInList, ref CFCSynEdTextCell targetTextCell, out int targetPositionInList, out GfxCellParameters param)
        {
            Rectangle rect = Rectangle.Empty;
            param = new GfxCellParameters();
            param.IsInput = false;
            param.IsOutput = false;
            targetPositionInList = -1;
            Debug.Assert(element != null);
            foreach (GfxCell cell in parentBox.Cells)
            {
                if (cell is CFCSynEdTextCell)
                {
                    rect = cell.Bounds;
                    if (rect.IntersectsWith(testRect))
                    {
                        targetPositionInList = element.Texts.IndexOf(((CFCSynEdTextCell)cell).ItemId);
                        if (draggedPositionInList != -1 && targetPositionInList != -1)
                        {
                            // Take 3 inputs and 2 outputs, so indices 0-2 are inputs and 3-4 are
                            // outputs. Dragging 1 onto 2 is an input move, 3 onto 4 is an output
                            // move, and 1 onto 4 matches neither.
                            if (draggedPositionInList < element.Inputs.Count && targetPositionInList < element.Inputs.Count)
                            {
                                targetTextCell = cell as CFCSynEdTextCell;
                                param.IsInput = true;
                                break;
                            }
                            else if ((draggedPositionInList < (element.Inputs.Count + element.Outputs.Count)) && (targetPositionInList < (element.Inputs.Count + element.Outputs.Count)))
                            {
                                if ((element.Inputs.Count <= draggedPositionInList) && (element.Inputs.Count <= targetPositionInList))
                                {
                                    param.IsOutput = true;
                                    targetTextCell = cell as CFCSynEdTextCell;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            return rect;
        }

        /// <summary>
        /// Sets Move and places the reorder marker at the target text in canvas coordinates. For
        /// inputs, the line runs from the text's left edge to one grid step past its right edge.
        /// For outputs, it starts one grid step left of the text and ends at its right edge.
        /// Example: text at (0, 20), 40 wide, in a box at (100, 50) with grid 10 gives an input
        /// marker from (100, 70) to (150, 70) and an output marker from (90, 70) to (140, 70).
        /// Invalid indices or both flags set give None.
        /// </summary>
        private void SetDragDropEffectsSubProcessGfxCellsHandleMovingWithinBox(Rectangle elementBox, CFCBoxElementCell parentBox, int draggedPositionInList, int targetPositionInList, GfxCellParameters param, DragEventArgs dea)
        {
            bool mistrial = false;
            if ((draggedPositionInList == -1) || (targetPositionInList == -1) || (param.IsInput && param.IsOutput))
            {
                mistrial = true;
            }
            if (!mistrial && param.IsInput)
            {
                dea.Effect = DragDropEffects.Move;
                _dndRearrangeBoxPinsStart = elementBox.Location;
                _dndRearrangeBoxPinsStart.X += parentBox.Location.X;
                _dndRearrangeBoxPinsStart.Y += parentBox.Location.Y;
                _dndRearrangeBoxPinsEnd = _dndRearrangeBoxPinsStart;
                _dndRearrangeBoxPinsEnd.X += elementBox.Width + this.GridSize;
            }
            else if (!mistrial && param.IsOutput)
            {
                dea.Effect = DragDropEffects.Move;
                _dndRearrangeBoxPinsStart = elementBox.Location;
                _dndRearrangeBoxPinsStart.X += parentBox.Location.X;
                _dndRearrangeBoxPinsStart.Y += parentBox.Location.Y;
                _dndRearrangeBoxPinsEnd = _dndRearrangeBoxPinsStart;
                _dndRearrangeBoxPinsEnd.X += elementBox.Width;
                _dndRearrangeBoxPinsStart.X -= this.GridSize;
            }
            else
            {
                dea.Effect = DragDropEffects.None;
                this.Control.Refresh();
            }
        }

        /// <summary>
        /// Handles a drop in the band below the box. The marker goes just below the last input when
        /// an input is dragged, or below the last output when an output is dragged, with the same
        /// horizontal rules as a move within the box. An index past the outputs leaves the effect
        /// as it was.
        /// </summary>
        private void SetDragDropEffectsSubProcessGfxCellsHandleMovingBelowBox(CFCSynEdTextCell draggedTextCell, ICFCElement element, CFCBoxElementCell parentBox, DragEventArgs dea)
        {
            Debug.Assert(element != null);
            Debug.Assert(parentBox != null);
            int draggedPositionInList = element.Texts.IndexOf(draggedTextCell.ItemId);
            if (draggedPositionInList == -1)
            {
                dea.Effect = DragDropEffects.None;
                this.Control.Refresh();
            }
            else if (draggedPositionInList < element.Inputs.Count)
            {
                dea.Effect = DragDropEffects.Move;
                // Texts[Inputs.Count - 1] is the last input text. Its bounds are shifted down by
                // their own height to mark the slot after it.
                ICFCItem tmpItem = element.Texts[element.Inputs.Count - 1];
                Rectangle elementBox = GetLastInOrOutRectangleOfBox(tmpItem, parentBox);
                elementBox.Y += elementBox.Height;
                _dndRearrangeBoxPinsStart = elementBox.Location;
                _dndRearrangeBoxPinsStart.X += parentBox.Location.X;
                _dndRearrangeBoxPinsStart.Y += parentBox.Location.Y;
                _dndRearrangeBoxPinsEnd = _dndRearrangeBoxPinsStart;
                _dndRearrangeBoxPinsEnd.X += elementBox.Width + this.GridSize;
            }
            else if ((draggedPositionInList < (element.Inputs.Count + element.Outputs.Count)) && (element.Inputs.Count <= draggedPositionInList))
            {
                dea.Effect = DragDropEffects.Move;
                // Inputs.Count + Outputs.Count - 1 indexes the last output text, whose bounds are
                // then shifted down one height.
                ICFCItem tmpItem = element.Texts[element.Inputs.Count + element.Outputs.Count - 1];
                Rectangle elementBox = GetLastInOrOutRectangleOfBox(tmpItem, parentBox);
                elementBox.Y += elementBox.Height;
                _dndRearrangeBoxPinsStart = elementBox.Location;
                _dndRearrangeBoxPinsStart.X += parentBox.Location.X;
                _dndRearrangeBoxPinsStart.Y += parentBox.Location.Y;
                _dndRearrangeBoxPinsEnd = _dndRearrangeBoxPinsStart;
                _dndRearrangeBoxPinsEnd.X += elementBox.Width;
                _dndRearrangeBoxPinsStart.X -= this.GridSize;
            }
        }

        /// <summary>
        /// True only when no cell is under the snapped point and one of these holds: no dangling
        /// area exists, the raw point lies in testRect, or (when allowed) it lies in the dangling
        /// area. An empty testRect contains no point, so it adds nothing.
        /// </summary>
        private bool TestHoveredTargetArea(GfxCell hoveredCell, Point pointCanvasNoGrid, bool alsoCheckDanglingArea, Rectangle testRect)
        {
            return (hoveredCell == null && (Control.DanglingCellsArea == null || testRect.Contains(pointCanvasNoGrid) || (alsoCheckDanglingArea && Control.DanglingCellsArea.Rectangle.Contains(pointCanvasNoGrid))));
        }

        /// <summary>
        /// Returns the margin strip for margin item types. The strip is _pageMarginWidth wide and
        /// as tall as the dangling area. It sits at the canvas's left edge for inputs and jumps,
        /// and starts at the dangling area's right edge for outputs and labels. Other types, or no
        /// dangling area, give Rectangle.Empty.
        /// </summary>
        private Rectangle GetTestRectOfItemType(ItemType tbi)
        {
            Rectangle rect = Rectangle.Empty;
            switch (tbi)
            {
                case ItemType.InputInMargin:
                    if (Control.DanglingCellsArea != null)
                    {
                        rect = new Rectangle(0, Control.DanglingCellsArea.Rectangle.Top, _pageMarginWidth, Control.DanglingCellsArea.Rectangle.Height);
                    }
                    break;
                case ItemType.OutputInMargin:
                    if (Control.DanglingCellsArea != null)
                    {
                        rect = new Rectangle(Control.DanglingCellsArea.Rectangle.Right, Control.DanglingCellsArea.Rectangle.Top, _pageMarginWidth, Control.DanglingCellsArea.Rectangle.Height);
                    }
                    break;
                case ItemType.LabelInMargin:
                    if (Control.DanglingCellsArea != null)
                    {
                        rect = new Rectangle(Control.DanglingCellsArea.Rectangle.Right, Control.DanglingCellsArea.Rectangle.Top, _pageMarginWidth, Control.DanglingCellsArea.Rectangle.Height);
                    }
                    break;
                case ItemType.JumpInMargin:
                    if (Control.DanglingCellsArea != null)
                    {
                        rect = new Rectangle(0, Control.DanglingCellsArea.Rectangle.Top, _pageMarginWidth, Control.DanglingCellsArea.Rectangle.Height);
                    }
                    break;
            }
            return rect;
        }

        /// <summary>
        /// Finds the text cell of the box that shows tmpItem and returns its Bounds, which callers
        /// offset by the box location. Null arguments or no match give Rectangle.Empty.
        /// </summary>
        private Rectangle GetLastInOrOutRectangleOfBox(ICFCItem tmpItem, CFCBoxElementCell parentBox)
        {
            if (tmpItem == null || parentBox == null)
            {
                return Rectangle.Empty;
            }
            foreach (GfxCell cell in parentBox.Cells)
            {
                if (cell is CFCSynEdTextCell)
                {
                    CFCSynEdTextCell textCell = cell as CFCSynEdTextCell;
                    if (textCell.ItemId == tmpItem.Id)
                    {
                        return textCell.Bounds;
                    }
                }
            }
            return Rectangle.Empty;
        }

        /// <summary>
        /// Uses strict bounds on the box's left, top and right. The bottom is extended by the
        /// dragged text height to include the drop band below the box.
        /// </summary>
        private bool IsPointWithinBox(CFCSynEdTextCell draggedTextCell, CFCBoxElementCell parentBox, Point pointCanvasNoGrid)
        {
            return ((parentBox.Location.X < pointCanvasNoGrid.X) && (parentBox.Location.Y < pointCanvasNoGrid.Y) && (pointCanvasNoGrid.X < (parentBox.Location.X + parentBox.Width)) && (pointCanvasNoGrid.Y < (parentBox.Location.Y + parentBox.Height + draggedTextCell.Height)));
        }

        /// <summary>
        /// Handles a pin dragged to make or move a connection. Without Ctrl, a rubber band line is
        /// drawn from the source pin to the cursor and a Link is sought. With Ctrl, the line is
        /// erased and only a Move between same-direction pins of one element is possible. Link wins
        /// over Move, and neither gives None.
        /// </summary>
        private void SetDragDropEffectsProcessPinCells(Point pointCanvas, Point pointCanvasNoGrid, DragEventArgs dea)
        {
            bool ctrlPressed = (System.Windows.Forms.Control.ModifierKeys.HasFlag(Keys.Control)) ? true : false;
            CFCPinCell cell = (CFCPinCell)(dea.Data.GetData(typeof(CFCPinCell)));
            Debug.Assert(cell != null);

            Point ptStart = cell.AbsoluteLocation;
            SetDragDropEffectsSubProcessPinCellsHandleMultipleEditors(pointCanvas, ref ptStart);

            Point ptEnd = pointCanvas;
            // The line ends at the grid cell centre. With grid size 10, a snapped point (40, 60)
            // ends the line at (45, 65).
            ptEnd.Offset(GridSize / 2, GridSize / 2);

            var targetCell = Control.GetCellAt(pointCanvas);
            bool bLink = false;
            bool bMove = false;
            if (targetCell != null)
            {
                SetDragDropEffectsSubProcessPinCellsHandleTargetCell(targetCell, cell, ctrlPressed, ref bLink, ref bMove, ref ptEnd);
            }
            else if (Host.SelectedPageIds != null && Host.SelectedPageIds.Length == 1)
            {
                SetDragDropEffectsSubProcessPinCellsHandlePages(pointCanvasNoGrid, cell, ref bLink);
            }
            if (bLink)
            {
                dea.Effect = DragDropEffects.Link;
            }
            else if (bMove)
            {
                dea.Effect = DragDropEffects.Move;
            }
            else
            {
                dea.Effect = DragDropEffects.None;
            }
            if (!ctrlPressed)
            {
                Control.DrawRubberbandLine(ptStart, ptEnd);
            }
            else
            {
                Control.EraseRubberbandLine();
            }
        }

        /// <summary>
        /// For a drag begun in another editor, this editor is recorded as the connection target,
        /// the line starts at the left edge at the height stored by the source editor, and the
        /// selection is cleared. Otherwise the current point is stored for a second editor to read,
        /// and the start moves to the pin's grid centre.
        /// </summary>
        private void SetDragDropEffectsSubProcessPinCellsHandleMultipleEditors(Point pointCanvas, ref Point ptStart)
        {
            if (DragAndDropHelper.Singleton.DnDBeginDragObjectGuid != Guid.Empty && DragAndDropHelper.Singleton.DnDBeginDragObjectGuid != Host.ObjectGuid)
            {
                DragAndDropHelper.Singleton.DnDConnectionTo2ndEditorGuid = Host.ObjectGuid;
                ptStart.X = 0;
                ptStart.Y = DragAndDropHelper.Singleton.DnDPtStart2ndEditor.Y;
                ptStart.Offset(0, GridSize / 2);
                ClearSelectedItems();
            }
            else
            {
                DragAndDropHelper.Singleton.DnDPtStart2ndEditor = pointCanvas;
                ptStart.Offset(GridSize / 2, GridSize / 2);
            }
        }

        /// <summary>
        /// Dispatches on the kind of cell under the cursor. Cells of other kinds leave both flags
        /// false.
        /// </summary>
        private void SetDragDropEffectsSubProcessPinCellsHandleTargetCell(GfxCell targetCell, CFCPinCell cell, bool bCtrlPressed, ref bool bLink, ref bool bMove, ref Point ptEnd)
        {
            if (targetCell is CFCPinCell)
            {
                SetDragDropEffectsSubProcessPinCellsHandleTargetPinCell(targetCell, cell, bCtrlPressed, ref bLink, ref bMove);
            }
            else if (targetCell is CFCBasicElementCell)
            {
                SetDragDropEffectsSubProcessPinCellsHandleTargetBasicElement(targetCell, cell, ref bLink);
            }
            else if (targetCell is CFCSynEdTextCell)
            {
                SetDragDropEffectsSubProcessPinCellsHandleTargetSynedTextCell(targetCell, cell, bCtrlPressed, ref bLink, ref bMove, ref ptEnd);
            }
        }

        /// <summary>
        /// The source pin is looked up in the editor where the drag began and the destination in
        /// this editor, so each pin resolves in its own object. Without Ctrl, a link needs exactly
        /// one of the two pins to be an input. With Ctrl, a move needs both pins on the same parent
        /// cell, the same direction, and an already connected source.
        /// </summary>
        private void SetDragDropEffectsSubProcessPinCellsHandleTargetPinCell(GfxCell targetCell, CFCPinCell cell, bool bCtrlPressed, ref bool bLink, ref bool bMove)
        {
            var targetCellAsPinCell = (CFCPinCell)targetCell;
            Debug.Assert(targetCellAsPinCell != null);
            ICFCPin sourcePin = DragAndDropHelper.Singleton.DnDSourceHost.ImplementationObject.Find(cell.ItemId) as ICFCPin;
            ICFCPin destinationPin = this.Host.ImplementationObject.Find(targetCellAsPinCell.ItemId) as ICFCPin;
            Debug.Assert(sourcePin != null);
            Debug.Assert(destinationPin != null);
            Common.IsConnected(Host.ImplementationObject, sourcePin);
            if (((sourcePin.Direction == PinDirection.Input && destinationPin.Direction != PinDirection.Input) || (sourcePin.Direction != PinDirection.Input && destinationPin.Direction == PinDirection.Input)) && !bCtrlPressed)
            {
                bLink = true;
            }
            else if (targetCellAsPinCell.Parent == cell.Parent && bCtrlPressed && (Common.IsConnected(Host.ImplementationObject, sourcePin) && sourcePin.Direction == destinationPin.Direction))
            {
                bMove = true;
            }
        }

        /// <summary>
        /// Dropping a pin on an element seeks a free pin on the other side. An output source looks
        /// for a free input, and any other source looks for a free output. A function block box
        /// with no free input still accepts the link while one more input stays within
        /// MaxInputPinCount, for example 3 inputs with a maximum of 4.
        /// </summary>
        private void SetDragDropEffectsSubProcessPinCellsHandleTargetBasicElement(GfxCell targetCell, CFCPinCell cell, ref bool bLink)
        {
            ICFCPin sourcePin = DragAndDropHelper.Singleton.DnDSourceHost.ImplementationObject.Find(cell.ItemId) as ICFCPin;
            Debug.Assert(sourcePin != null);
            ICFCPin targetPin;
            bool expandableElement = false;
            if (sourcePin.Direction == PinDirection.Output)
            {
                targetPin = Common.GetFreeInput(Host.ImplementationObject, Host.ImplementationObject.Find(((CFCBasicElementCell)targetCell).ItemId) as ICFCElement);
                if (targetPin == null)
                {
                    if (targetCell is CFCBoxElementCell)
                    {
                        ICFCElement targetElement = Host.ImplementationObject.Find(((CFCBoxElementCell)targetCell).ItemId) as ICFCElement;
                        if (targetElement.KindOfCall == KindOfCall.FunctionBlock)
                        {
                            //In function blocks, you can add new pins at the bottom so there is process dependent maximum of pins. Check this now.
                            if (((targetElement.Inputs.Count + 1)) <= (targetElement.MaxInputPinCount))
                            {
                                expandableElement = true;
                            }
                        }
                    }
                }
            }
            else
            {
                targetPin = Common.GetFreeOutput(Host.ImplementationObject, Host.ImplementationObject.Find(((CFCBasicElementCell)targetCell).ItemId) as ICFCElement);
            }
            if (targetPin != null)
            {
                bLink = true;
            }
            else if (targetPin == null && expandableElement)
            {
                bLink = true;
            }
            // Runs last so it overrides both ways a link was allowed above. A drop onto the pin's
            // own element never links.
            if (cell.Parent == targetCell && bLink)
            {
                bLink = false;
            }
        }
        #endregion
    }

    #endregion
}
