/*
 * Paints the page background, margins and grid points beneath the CFC canvas, and draws connection
 * segments, joints, control points and fading line shadows on grid cells. It also reacts to inline
 * monitoring changes and selection changes, and handles mouse down. A left click either places the
 * current toolbox item, starts block name editing or triggers a go-to command; a right click opens
 * the context menu. The selection handler widens the selection to whole element groups through
 * SelectGroup. That sets _nSelectedGroup and SingleGroupPart, which the right-click branch later
 * reads and adjusts. _bDuringSelectionChanged keeps the handler from re-entering while SelectGroup
 * changes cell selection.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Utilities;

#endregion

namespace PELTELOR.ElreVia.CFCEditor
{
    #region Declaration of class GfxEdAdapter

    /// <summary>
    /// CFCCtrl adapter to Graphic Editor's view model interface
    /// </summary>
    internal partial class GfxEdAdapter : ICFCViewModel, IDisposable, ICFCRoutedViewModel
    {
        /// <summary>
        /// Page decorations are painted only when exactly one page is selected, while grid points
        /// depend only on _bShowGridPoints. With GridSize 10 the margins start at y = 20 and are
        /// _pageSize.Height - 20 pixels high, so a white strip two grid rows tall stays above both
        /// margins.
        /// </summary>
        private void OnAdditionalPaintBelow(object sender, PaintEventArgs e)
        {
            // A null page list or several selected pages skip all page painting, and the grid
            // below is then drawn over the whole clip area without margin suppression.
            if ((Host.SelectedPageIds != null) && (Host.SelectedPageIds.Length == 1))
            {
                // In print mode the hatched background, the white edit area and the page borders
                // are left out, but the left and right margins are still painted.
                if (!PrintMode)
                {
                    // paint uneditable area background in gray
                    using (Brush brush = new HatchBrush(HatchStyle.BackwardDiagonal,
                        System.Drawing.Color.Black, System.Drawing.Color.DarkGray))
                    {
                        // The 32000 by 32000 hatch covers the whole canvas and is drawn first, so
                        // the white page rectangle painted next overwrites it. Swapping the two
                        // fills would hide the edit area.
                        e.Graphics.FillRectangle(brush, 0, 0, 32000, 32000);
                    }

                    // paint the edit area for the current page in white color
                    e.Graphics.FillRectangle(_pageEditAreaBrush, 0, 0, _pageSize.Width, _pageSize.Height);

                    // Paint black borders just outside the page size because editing is also allowed there.
                    // This looks better than to make the page size a little bit larger.
                    e.Graphics.DrawLine(System.Drawing.Pens.Black, _pageSize.Width, 0,
                        _pageSize.Width, _pageSize.Height);
                    // FillRectangle covers x from 0 to Width - 1, so lines at x = Width and y =
                    // Height sit one pixel outside the white area instead of overlapping it.
                    e.Graphics.DrawLine(System.Drawing.Pens.Black, 0, _pageSize.Height,
                        _pageSize.Width, _pageSize.Height);
                }

                // paint left area background in gray
                int margTop = 2 * GridSize;
                int margHeight = (_pageSize.Height - 2 * GridSize);
                e.Graphics.FillRectangle(_pageMarginsBrush, 0, margTop,
                    _pageMarginWidth, margHeight);
                // Each margin edge is a two-pixel bevel. On the left, gray is at margin - 1 and
                // dark gray at margin. On the right it is mirrored, with dark gray at Width -
                // margin and gray one pixel further in.
                e.Graphics.DrawLine(Pens.Gray, (_pageMarginWidth - 1), margTop, (_pageMarginWidth - 1), _pageSize.Height);
                e.Graphics.DrawLine(Pens.DarkGray, (_pageMarginWidth), margTop, (_pageMarginWidth), _pageSize.Height);

                // paint right area background in gray
                e.Graphics.FillRectangle(_pageMarginsBrush, _pageSize.Width - _pageMarginWidth, margTop,
                    _pageMarginWidth, margHeight);
                e.Graphics.DrawLine(Pens.Gray, (_pageSize.Width - _pageMarginWidth + 1),
                    margTop, (_pageSize.Width - _pageMarginWidth + 1), _pageSize.Height);
                e.Graphics.DrawLine(Pens.DarkGray, (_pageSize.Width - _pageMarginWidth),
                    margTop, (_pageSize.Width - _pageMarginWidth), _pageSize.Height);
            }

            #region Painting grid nodes

            if (this._bShowGridPoints)
            {
                // The clip rectangle is converted to grid coordinates, so only the nodes inside
                // the region being repainted are visited.
                Rectangle rect = PixelToGrid(e.ClipRectangle);

                // The "+ 1" makes both loops inclusive. Nodes on the right and bottom edge of the
                // converted rectangle are drawn as well, so partial repaints do not leave gaps.
                for (int x = rect.Left; x < rect.Left + rect.Width + 1; x++)
                {
                    for (int y = rect.Top; y < rect.Top + rect.Height + 1; y++)
                    {
                        // Every tenth column and every tenth row is emphasized, but index 0 is
                        // excluded. For example x = 10 or y = 30 gives a dark point, while x = 0,
                        // y = 5 gives a light one.
                        bool bEmphazise = ((x > 0) && ((x % 10) == 0)) || ((y > 0) && ((y % 10) == 0));

                        Point ptControl = GridToPixel(new Point(x, y));
                        // With one page selected, points are drawn only inside the page minus both
                        // margins and the top two grid rows. For a 800x600 page, margin 40 and
                        // GridSize 10, that area is (40, 20, 720, 580). Rectangle.Contains
                        // excludes its right and bottom edge.
                        if (Host.SelectedPageIds != null && Host.SelectedPageIds.Length == 1)
                        {
                            /* suppress the margin area */
                            var rc = new Rectangle(_pageMarginWidth, 2 * GridSize, _pageSize.Width - 2 * _pageMarginWidth, _pageSize.Height - 2 * GridSize);
                            if (rc.Contains(ptControl))
                                DrawGridPoint(e, ptControl, bEmphazise);
                        }
                        else
                            DrawGridPoint(e, ptControl, bEmphazise);
                    }
                }
            }

            #endregion
        }

        /// <summary>
        /// Draws one grid node at the point MakeCenterPoint returns for the node's pixel position.
        /// Emphasized nodes are dark gray and all others light gray.
        /// </summary>
        private void DrawGridPoint(PaintEventArgs e, Point pointControl, bool bEmphasize)
        {
            Point pointPixel = MakeCenterPoint(pointControl, GridSize);

            Pen pen = Pens.LightGray;
            if (bEmphasize)
                pen = Pens.DarkGray;

            // A 1x1 ellipse shifted by -1 and -0.5 yields a dot about one pixel in size.
            e.Graphics.DrawEllipse(pen, pointPixel.X - 1, pointPixel.Y - 0.5f, 1, 1);
        }

        /// <summary>
        /// A null type, or a type without an entry in OptionsHelper.LineColors, gets the shared
        /// default pin and connection pen. A configured color produces a newly created Pen on each
        /// call.
        /// </summary>
        private Pen GetPenForType(TypeClass? type)
        {
            Pen pen = CstPaintColorItems.PenCommonDefaultPinsAndConnections;

            Color c;
            if ((type != null) && OptionsHelper.LineColors.TryGetValue(type.Value, out c))
                pen = new Pen(c);

            return pen;
        }

        /// <summary>
        /// Draws a straight connection between two pixel points. With joint set, a 4x4 dot is
        /// centered on the source point, not on the destination.
        /// </summary>
        private void DrawConnection(Graphics g, Point source, Point destination, Pen pen, bool joint)
        {
            g.DrawLine(pen, source, destination);
            if (joint)
                g.FillEllipse(CstPaintColorItems.BrushCommonDefaultPinsAndConnections, source.X - 2, source.Y - 2, 4, 4);
        }

        /// <summary>
        /// Draws Common.SHADOW_WIDTH parallel lines on the sides chosen by mode, starting
        /// Common.SHADOW_DISTANCE pixels from the line and moving one pixel further out per step.
        /// Alpha falls as 255 - 255 * i / SHADOW_WIDTH with integer division. If SHADOW_WIDTH were
        /// 4, the alphas would be 255, 192, 128 and 64. Horizontal lines get their shadows above
        /// and below by shifting Y, and vertical lines get them left and right by shifting X. Both
        /// flags may be set at once.
        /// </summary>
        private void DrawLineShadow(Graphics g, Point firstPoint, Point secondPoint, Color shadowColor, bool bVertical, bool bHorizontal, LineShadowMode mode)
        {
            Debug.Assert(g != null);

            Color theColor = shadowColor;
            for (int i = 0; i < Common.SHADOW_WIDTH; i++)
            {
                // Only the alpha changes per step; Color.FromArgb keeps the RGB of shadowColor.
                // Each pen is disposed at the end of its step.
                using (Pen pen = new Pen(Color.FromArgb(255 - ((255 * i) / Common.SHADOW_WIDTH), theColor)))
                {
                    if (bHorizontal)
                    {
                        if (mode.HasFlag(LineShadowMode.Above))
                        {
                            g.DrawLine(pen, firstPoint.X, firstPoint.Y - Common.SHADOW_DISTANCE - i, secondPoint.X,
                                secondPoint.Y - Common.SHADOW_DISTANCE - i);
                        }
                        if (mode.HasFlag(LineShadowMode.Below))
                        {
                            g.DrawLine(pen, firstPoint.X, firstPoint.Y + Common.SHADOW_DISTANCE + i, secondPoint.X,
                                secondPoint.Y + Common.SHADOW_DISTANCE + i);
                        }
                    }

                    if (bVertical)
                    {
                        if (mode.HasFlag(LineShadowMode.Left))
                        {
                            g.DrawLine(pen, firstPoint.X - Common.SHADOW_DISTANCE - i, firstPoint.Y,
                                secondPoint.X - Common.SHADOW_DISTANCE - i, secondPoint.Y);
                        }
                        if (mode.HasFlag(LineShadowMode.Right))
                        {
                            g.DrawLine(pen, firstPoint.X + Common.SHADOW_DISTANCE + i, firstPoint.Y,
                                secondPoint.X + Common.SHADOW_DISTANCE + i, secondPoint.Y);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Draws one grid cell of a routed connection. Each non-null pen draws a half segment from
        /// the cell center to the middle of one cell edge. With GridSize 10 and cell origin (100,
        /// 50), the center is (105, 55) and the left end is (100, 55). The top end is (105, 50),
        /// the right end (110, 55) and the bottom end (105, 60). The pens actually drawn then
        /// decide the joint color and whether a control point appears.
        /// </summary>
        private void DrawConnection(Graphics g, Point point, Pen leftPen, Pen topPen, Pen rightPen,
            Pen bottomPen, bool joint, bool controlPoint, bool bDrawControlPointUnconditionally)
        {
            // A cell with no segment at all draws nothing, not even a joint or a control point.
            if (leftPen == null && topPen == null && rightPen == null && bottomPen == null) return;

            Point pa = GridToPixel(point);
            Point pb = new Point(pa.X, pa.Y + GridSize / 2);
            Point pc = new Point(pa.X + GridSize / 2, pa.Y);
            Point pd = new Point(pa.X + GridSize, pa.Y + GridSize / 2);
            Point pe = new Point(pa.X + GridSize / 2, pa.Y + GridSize);
            Point pf = new Point(pa.X + GridSize / 2, pa.Y + GridSize / 2);

            // Collects every pen drawn in this cell so the joint and control point checks below
            // can look them up.
            LList<Pen> penLookupList = new LList<Pen>();

            if (leftPen != null)
            {
                g.DrawLine(leftPen, pf, pb);
                penLookupList.Add(leftPen);
            }
            if (topPen != null)
            {
                g.DrawLine(topPen, pf, pc);
                penLookupList.Add(topPen);
            }
            if (rightPen != null)
            {
                g.DrawLine(rightPen, pf, pd);
                penLookupList.Add(rightPen);
            }
            if (bottomPen != null)
            {
                g.DrawLine(bottomPen, pf, pe);
                penLookupList.Add(bottomPen);
            }
            if (joint)
            {
                // During inline monitoring, a cell that uses the bool-false monitoring pen gets a
                // 12-pixel joint in that pen's color. The false pen wins over the true pen when
                // both are present. Cells with neither pen fall back to the small default dot.
                if (InlineMonitoring != null)
                {
                    Rectangle rect = new Rectangle(pf.X - 6, pf.Y - 6, 12, 12);
                    if (penLookupList.Contains(CstPaintColorItems.PenCommonMonitoringBoolFalse))
                        g.FillEllipse(CstPaintColorItems.PenCommonMonitoringBoolFalse.Brush, rect);
                    else if (penLookupList.Contains(CstPaintColorItems.PenCommonMonitoringBoolTrue))
                        g.FillEllipse(CstPaintColorItems.PenCommonMonitoringBoolTrue.Brush, rect);
                    else
                        g.FillEllipse(CstPaintColorItems.BrushCommonDefaultPinsAndConnections, pf.X - 2,
                            pf.Y - 2, 4, 4);
                }
                else
                {
                    g.FillEllipse(CstPaintColorItems.BrushCommonDefaultPinsAndConnections, pf.X - 2,
                        pf.Y - 2, 4, 4);
                }
            }

            /* control point: if selected or unconditionally */
            if (controlPoint && bDrawControlPointUnconditionally)
            {
                DrawControlPoint(g, pf);
            }
            else if (controlPoint)
            {
                // A segment counts as selected when its pen has the same color and width as the
                // selected-connection pen, not only when it is that pen instance. Otherwise a
                // control point is drawn only where the cell is the start or end point of
                // _lineSegment.
                if (penLookupList.Any(p => p.Color == CstPaintColorItems.PenCommonSelectedConnection.Color && p.Width == CstPaintColorItems.PenCommonSelectedConnection.Width))
                {
                    DrawControlPoint(g, pf);
                }
                else if (_lineSegment != null && _lineSegment.StartPoint.X == point.X && _lineSegment.StartPoint.Y == point.Y)
                {
                    DrawControlPoint(g, pf);
                }
                else if (_lineSegment != null && _lineSegment.EndPoint.X == point.X && _lineSegment.EndPoint.Y == point.Y)
                {
                    DrawControlPoint(g, pf);
                }
            }
        }

        /// <summary>
        /// Draws an 8-pixel orange marker centered on ptCenter. The fill uses the same rectangle as
        /// the black outline and is painted after it.
        /// </summary>
        private void DrawControlPoint(Graphics g, Point ptCenter)
        {
            g.DrawEllipse(Pens.Black, ptCenter.X - 4, ptCenter.Y - 4, 8, 8);
            g.FillEllipse(Brushes.Orange, ptCenter.X - 4, ptCenter.Y - 4, 8, 8);
        }

        /// <summary>
        /// Same cell geometry as the four-pen overload. When collision is set, every present
        /// segment is drawn with collisionPen instead of its own pen, and the individual pens only
        /// decide which segments exist. Unlike the other overload, there is no early return, no
        /// monitoring joint and no control point.
        /// </summary>
        private void DrawConnection(Graphics g, Point point, Pen leftPen, Pen topPen, Pen rightPen, Pen bottomPen,
            bool joint, Pen collisionPen, bool collision)
        {
            Point pa = GridToPixel(point);
            Point pb = new Point(pa.X, pa.Y + GridSize / 2);
            Point pc = new Point(pa.X + GridSize / 2, pa.Y);
            Point pd = new Point(pa.X + GridSize, pa.Y + GridSize / 2);
            Point pe = new Point(pa.X + GridSize / 2, pa.Y + GridSize);
            Point pf = new Point(pa.X + GridSize / 2, pa.Y + GridSize / 2);

            if (collision)
            {
                if (leftPen != null) { g.DrawLine(collisionPen, pf, pb); }
                if (topPen != null) { g.DrawLine(collisionPen, pf, pc); }
                if (rightPen != null) { g.DrawLine(collisionPen, pf, pd); }
                if (bottomPen != null) { g.DrawLine(collisionPen, pf, pe); }
            }
            else
            {
                if (leftPen != null) { g.DrawLine(leftPen, pf, pb); }
                if (topPen != null) { g.DrawLine(topPen, pf, pc); }
                if (rightPen != null) { g.DrawLine(rightPen, pf, pd); }
                if (bottomPen != null) { g.DrawLine(bottomPen, pf, pe); }
            }

            if (joint)
                g.FillEllipse(CstPaintColorItems.BrushCommonDefaultPinsAndConnections, pf.X - 2, pf.Y - 2, 4, 4);
        }

        private void OnInlineMonitoringChanged(object sender, InlineMonitoringEventArgs e)
        {
            // A watch box with empty size triggers a full repaint and nothing else.
            if (e.WatchBox.Size == Size.Empty)
            {
                Control.Repaint();
                return;
            }

            ICFCItem item = e.WatchBox.Item;
            Debug.Assert(item != null);

            GfxCell cell = GetCellForItem(item.Id);
            Rectangle updateRect = Rectangle.Empty;
            // An item without a cell ends the handler without any repaint.
            if (cell == null)
                return;

            CFCTextCell textCell = cell as CFCTextCell;
            if (textCell != null)
            {
                GfxCell parent = cell.Parent;
                if (parent != null)
                {
                    // If the text belongs to an input of its owning element,
                    // it is necessary to update the left edge of the text cell.
                    if (item.OwningList != null
                        && item.OwningList.Owner != null
                        && item.OwningList.Owner is ICFCElement
                        && Common.IsElementTextInputText((ICFCElement)item.OwningList.Owner, item))
                    {
                        updateRect = new Rectangle(
                            parent.AbsoluteLocation.X - e.WatchBox.Size.Width, //text starts at: .X - text width!
                            parent.AbsoluteLocation.Y + (cell.Top - GridSize / 2) + 1, //don't cover the border!
                            e.WatchBox.Size.Width, e.WatchBox.Size.Height);
                    }
                    else
                    {
                        updateRect = new Rectangle(
                            parent.AbsoluteLocation.X + cell.Right + 1,
                            parent.AbsoluteLocation.Y + (cell.Top - GridSize / 2) + 1, //don't cover the border!
                            e.WatchBox.Size.Width, e.WatchBox.Size.Height);
                    }
                }
            }
            else
            {
                updateRect = new Rectangle(
                    cell.Right + 1,
                    cell.Top - GridSize / 2 + 1,
                    e.WatchBox.Size.Width, e.WatchBox.Size.Height);
            }
            updateRect = Control.RectangleToControl(updateRect);

            // The whole control is invalidated and repainted, whichever cell or watch box
            // triggered the change.
            Control.Invalidate();
            Control.Repaint();
        }

        /// <summary>
        /// Widens a new cell selection to whole element groups and then raises the host's selection
        /// event. The group work runs only when no re-entry is in progress, no multi-selection is
        /// running, the control is not disposing, and at least one implementation item is part of a
        /// group. Each selected cell is handled in turn, so a later cell can overwrite the group
        /// state set by an earlier one.
        /// </summary>
        private void OnSelectionChanged(object sender, EventArgs e)
        {
            GfxCellCollection cells = Control.SelectedCells;

            try
            {
                if (!_bDuringSelectionChanged && !Control.DuringMultiSelection && !Control.Disposing)
                {
                    if (cells != null && cells.Count > 0
                        && this.Host.ImplementationObject.Items.Cast<ICFCItem5>().Any(p => (p != null) && p.IsPartOfAGroup))
                    {
                        // SingleGroupPart is reset to -1 before the loop and set only when a
                        // clicked top-level element belongs to a group. The right-click branch of
                        // OnMouseDown reads it.
                        this.SingleGroupPart = -1;
                        // Set before SelectGroup changes cell selection, so a nested call of this
                        // handler skips the group work.
                        this._bDuringSelectionChanged = true;
                        foreach (GfxCell cell in cells)
                        {
                            /* if the cell is a pin, the group is selected, if the pin is connected */
                            CFCCell cfcCellOfPin = cell as CFCCell;
                            // For a pin cell, every group that owns a connection of that pin is
                            // selected. The continue skips the top-level lookup, so a pin cell
                            // never clears _nSelectedGroup.
                            ICFCPin pin = (cfcCellOfPin != null)
                                ? this.Host.ImplementationObject.Find(cfcCellOfPin.ItemId) as ICFCPin
                                : null;
                            if (pin != null)
                            {
                                foreach (ICFCConnection connection in Common.GetAssociatedConnections(
                                    this.Host.ImplementationObject, pin, false))
                                {
                                    if ((connection is ICFCItem5) && (connection as ICFCItem5).IsPartOfAGroup)
                                    {
                                        SelectGroup((connection as ICFCItem5).ElementGroupId);
                                    }
                                }
                                continue;
                            }

                            /* find the more outer element */
                            GfxCell item = (cell.Parent != null) ? cell.Parent : cell;
                            // Climbs to the outermost cell. A text cell inside a box element
                            // therefore resolves to the box element's cell, whose item is then
                            // checked for group membership.
                            for (; (item != null) && (item.Parent != null); item = item.Parent) ;
                            /* if it is a group member, select the whole group */
                            if (item is CFCCell)
                            {
                                ICFCItem5 groupItem = this.Host.ImplementationObject.Find(((CFCCell)item).ItemId)
                                    as ICFCItem5;
                                if (groupItem != null && groupItem.IsPartOfAGroup)
                                {
                                    this.SingleGroupPart = groupItem.Id;
                                    SelectGroup(groupItem.ElementGroupId);
                                }
                                else /* selected single netvar or function */
                                {
                                    // A later non-group element clears the group set by an earlier
                                    // cell in the same loop, so the last handled cell decides
                                    // _nSelectedGroup.
                                    _nSelectedGroup = null;
                                }
                            }
                            else /* selected connection, note or step (constant labels are GfxCell) */
                            {
                                this._nSelectedGroup = null;
                            }
                        }
                    }
                    else
                    {
                        this._nSelectedGroup = null;
                    }
                    // The re-entry flag is cleared only after every cell has been handled, and the
                    // control is then repainted once.
                    this._bDuringSelectionChanged = false;
                    Control.Repaint();
                }

                // clear the cached selection
                _cachedSelection = null;
            }
            catch (Exception)
            {
                // On any exception the re-entry flag is reset, so later selection changes are not
                // ignored forever, and the cached selection is cleared, so the event below and
                // SelectedItems give the selection the cells hold. The exception itself is swallowed.
                _bDuringSelectionChanged = false;
                _cachedSelection = null;
            }
            // protect from the raising if not necessary
            if (!_shouldSuppressSelectionChangedEvent)
            {
                // Every call that reaches this point raises the event, including calls whose group
                // work was skipped by the guard above, unless suppression is switched on.
                Host.RaiseSelectionChanged(new CFCSelectionChangedEventArgs((IList<long>)SelectedItems));
            }
        }

        /// <summary>
        /// A null groupId does nothing and leaves _nSelectedGroup as it was. Otherwise the id is
        /// stored, and the cell of every implementation item with that ElementGroupId is selected.
        /// Cells already selected stay selected, and items without a cell are skipped.
        /// </summary>
        public void SelectGroup(Nullable<Guid> groupId)
        {
            if (groupId != null)
            {
                /* foreach item with own its element group */
                _nSelectedGroup = groupId.Value;
                var enumerableGrp = this.Host.ImplementationObject.Items.OfType<ICFCItem5>()
                    .Where(item => (item.ElementGroupId == groupId));
                // An empty group skips the BeginMultiSelection and EndMultiSelection pair
                // entirely. The query is evaluated twice, once by Count() and once by the loop.
                if (enumerableGrp != null && enumerableGrp.Count() > 0)
                {
                    // The cell selections are batched between BeginMultiSelection and
                    // EndMultiSelection; OnSelectionChanged skips its group work while
                    // DuringMultiSelection is set.
                    Control.BeginMultiSelection();
                    foreach (var item in enumerableGrp)
                    {
                        GfxCell cell = GetCellForItem(item.Id);
                        if (cell != null)
                            cell.Selected = true;
                    }
                    Control.EndMultiSelection();
                }
            }
        }

        #region Private methods

        /// <summary>
        /// Drag and drop suppression is cleared first, even in read-only mode, where the handler
        /// then returns. A left click either places the current toolbox item or works on a selected
        /// box element's block name. A right click records the grid position, selects the
        /// connection there, adjusts SingleGroupPart and opens the context menu.
        /// </summary>
        private void OnMouseDown(object sender, MouseEventArgs e)
        {
            // Make sure DDNotification class isn't already in DnD mode.
            // Since DDNotification is a singleton, this could happem when the user clicks the
            // left mouse button while he's still dragging with the right mouse button.
            DragAndDropHelper.Singleton.DnDSuppressed = false;

            if (ReadOnly)
                return;

            switch (e.Button)
            {
                case MouseButtons.Left:
                    // The left click is converted to canvas coordinates, and the cell under it is
                    // looked up; a null cell means the click hit a free area.
                    Point point = new Point(e.X, e.Y);
                    Point pc = Control.PointToCanvas(point);
                    /* cell at clicked point, 'null' if free area */
                    GfxCell cell = Control.GetCellAt(pc);

                    /* store control drag limits for AutoScrollMouseMove method */
                    if (cell != null)
                        _dragLimitRect = new Rectangle(e.X - SystemInformation.DragSize.Width / 2,
                            e.Y - SystemInformation.DragSize.Height / 2,
                            SystemInformation.DragSize.Width, SystemInformation.DragSize.Height);
                    else
                        _dragLimitRect = Rectangle.Empty;

                    ItemType toolboxItemType = Host.SelectedToolBoxItem;

                    // Any toolbox item other than None or Pointer is placed only if its position
                    // rule below is met. Otherwise the handler returns and the tool stays
                    // selected.
                    if (toolboxItemType != ItemType.None && toolboxItemType != ItemType.Pointer)
                    {
                        bool bContinue = false;
                        switch (toolboxItemType)
                        {
                            case ItemType.Step: // empty area, inside dangling area
                            case ItemType.InitStep:
                            case ItemType.Block:
                            case ItemType.NetVar:
                            case ItemType.NetVarWithInitValue:
                            case ItemType.DeclarationVar:
                            case ItemType.ReturnVar:
                            case ItemType.InOutVar:
                            case ItemType.TransitionFrom:
                            case ItemType.CustomToolboxItem:
                                // A missing dangling area allows placement anywhere free.
                                // Otherwise the free point must lie inside that area.
                                if (cell == null && (Control.DanglingCellsArea == null ||
                                    Control.DanglingCellsArea.Rectangle.Contains(pc)))
                                    bContinue = true;
                                break;
                            // Input pins may also go into a strip of page margin width at x = 0,
                            // spanning the dangling area's top and height.
                            case ItemType.InputPin: // empty area, inside dangling area (at left side)
                                /* Allow adding on left margin */
                                if (cell == null && (Control.DanglingCellsArea == null ||
                                    (Control.DanglingCellsArea.Rectangle.Contains(pc) ||
                                    new Rectangle(0, Control.DanglingCellsArea.Rectangle.Top, _pageMarginWidth, Control.DanglingCellsArea.Rectangle.Height).Contains(pc))))
                                    bContinue = true;
                                break;
                            case ItemType.OutputPin: // empty area, inside dangling area (at right side)
                                // Output pins may also go into a strip of margin width that starts
                                // at the dangling area's right edge.
                                if (cell == null && (Control.DanglingCellsArea == null ||
                                    (Control.DanglingCellsArea.Rectangle.Contains(pc) ||
                                    new Rectangle(Control.DanglingCellsArea.Rectangle.Right, Control.DanglingCellsArea.Rectangle.Top, _pageMarginWidth, Control.DanglingCellsArea.Rectangle.Height).Contains(pc))))
                                    bContinue = true;
                                break;
                            case ItemType.Jump:
                            case ItemType.Return: // inside any cell
                                // Jumps and returns need a cell under the click rather than free
                                // space.
                                if (cell != null)
                                    bContinue = true;
                                break;
                            case ItemType.Label: // empty area, inside the right margin
                                // Labels are allowed only in the right strip, not inside the
                                // dangling area itself.
                                if (cell == null && (Control.DanglingCellsArea == null ||
                                    new Rectangle(Control.DanglingCellsArea.Rectangle.Right, Control.DanglingCellsArea.Rectangle.Top, _pageMarginWidth, Control.DanglingCellsArea.Rectangle.Height).Contains(pc)))
                                    bContinue = true;
                                break;
                            case ItemType.Selection: // empty area, inside the left margin
                                // Selections are allowed only in the left strip.
                                if (cell == null && (Control.DanglingCellsArea == null ||
                                    new Rectangle(0, Control.DanglingCellsArea.Rectangle.Top, _pageMarginWidth, Control.DanglingCellsArea.Rectangle.Height).Contains(pc)))
                                    bContinue = true;
                                break;
                            // Connections never pass, and neither does any type not listed,
                            // because bContinue stays false.
                            case ItemType.Connection:
                                break;
                        }
                        if (!bContinue)
                            return;

                        Nullable<long> nId = null;
                        ICFCText text;

                        if (toolboxItemType == ItemType.CustomToolboxItem)
                        {
                            var info = Host.SelectedCustomToolBoxItem;

                            if (info != null)
                            {
                                // Custom items are inserted one grid width to the right of the
                                // click, using control coordinates. A null custom item info
                                // inserts nothing.
                                point.X += GridSize;
                                nId = InsertNewCustomObject(info, point, out text);
                            }
                        }
                        else
                        {
                            bool b;
                            // Standard items are inserted at the raw click position with "???" as
                            // their text.
                            nId = InsertNewObject(toolboxItemType, new Point(e.X, e.Y), out text, out b, "???");
                        }
                        if (nId != null)
                        {
                            SelectAndFocusNewlyInsertedId(nId.Value);
                        }
                        // The pointer tool is selected after every insertion attempt, even when no
                        // id came back.
                        Host.SelectPointerTool(true);
                    }
                    else
                    {
                        if (e.Clicks > 1)
                        {
                            // A double click works only on the first selected item, and only if
                            // its cell is a box element.
                            if (SelectedItems.Length == 0)
                                break;
                            long id = SelectedItems[0];
                            cell = GetCellForItem(id);
                            if (!(cell is CFCBoxElementCell))
                                break;

                            // if double click on element texts, BlockName/Instance Name/Type should not be edited when clicking on the element texts area
                            // because this would be a normal way to click the GOTO-command items
                            ICFCElement element = Host.ImplementationObject.Find(id) as ICFCElement;
                            if (element == null)
                                break;

                            // check if the blockname is in edit mode
                            int blockNameIndex = element.Inputs.Count + element.Outputs.Count; // == element.Texts.Count - 2; because Instancename and Type are not word and is at index 0 and 1
                            ICFCText blockName = element.Texts[blockNameIndex] as ICFCText;
                            CFCTextCell blockNameTc = GetCellForItem(blockName.Id) as CFCTextCell;
                            if (blockNameTc == null)
                                break;
                            // Blockname is already in edit-mode (double-click directly on Blockname caused first edit-mode and second click ends this)
                            if (blockNameTc.Visible)
                            {
                                MouseDown_HandleGOTOCommands(element, cell, blockNameIndex, blockNameTc);
                                break;
                            }
                            // do not call  base.OnMouseDown, because this would again set to edit mode
                            cell.Selected = false;
                            blockNameTc.Selected = true;
                            blockNameTc.BeginEdit(0, blockNameTc.Text.Length);
                            break;
                        }
                        else
                        {
                            // A single click does something only when exactly one box element is
                            // selected.
                            if (SelectedItems.Length != 1)
                                break;

                            long id = SelectedItems[0];
                            cell = GetCellForItem(id);
                            if (!(cell is CFCBoxElementCell))
                                break;
                            ICFCElement element = Host.ImplementationObject.Find(id) as ICFCElement;
                            if (element == null)
                                break;

                            // enter edit mode directly when for loaded files in case of previously selected objects
                            int blockNameIndex = element.Inputs.Count + element.Outputs.Count;
                            ICFCText blockName = element.Texts[blockNameIndex] as ICFCText;
                            CFCTextCell blockNameTc = GetCellForItem(blockName.Id) as CFCTextCell;
                            if (blockNameTc.Visible)
                                break; // do not call  base.OnMouseDown, because this would leave edit mode

                            // A block name cell that is not yet visible is kept in _editOnMouseUp
                            // instead of entering edit mode here.
                            _editOnMouseUp = blockNameTc;
                            break; // do not call  base.OnMouseDown, because this would leave edit mode
                        }
                    }
                    break;
                case MouseButtons.Right:
                    Point pa = new Point(e.X, e.Y);
                    Point pCanvas = Control.PointToCanvas(pa);
                    // The right click is converted to canvas and then grid coordinates. The grid
                    // position is stored in _mousePosition and used to pick the connection.
                    Point pm = PixelToGrid(pCanvas);
                    this._mousePosition = pm;

                    /* select clicked */
                    SelectConnection(pm);

                    if (_nSelectedGroup != null)
                    {
                        // When a group is selected through a single member, the member under the
                        // right click becomes the new SingleGroupPart if it differs from the
                        // current one.
                        if (SingleGroupPart != -1)
                        {
                            GfxCell item = Control.GetCellAt(pCanvas);
                            /* group selected via connection */
                            if (item is CFCCell)
                            {
                                CFCCell cfcCell = item as CFCCell;
                                if (cfcCell != null && cfcCell.ItemId != SingleGroupPart)
                                    SingleGroupPart = cfcCell.ItemId;
                            }
                        }
                    }
                    // The context menu opens at the click position in control coordinates.
                    APEnvironment.Engine.Frame.DisplayContextMenu(Guid.Empty, null, null, Control, pa);
                    break;
            }
        }

        /// <summary>
        /// Without an ICommandManager2 nothing happens. With an online application and a non-empty
        /// instance path the "Go To Instance" path is taken; otherwise "Go To Definition" is used.
        /// </summary>
        private void MouseDown_HandleGOTOCommands(ICFCElement element, GfxCell cell, int blocknameIndex, CFCTextCell blockNameTc)
        {
            ICommandManager2 cmdMgr2 = APEnvironment.Engine.CommandManager as ICommandManager2;
            if (cmdMgr2 == null)
                return;

            // Programm call
            // use GotoInstance if the call of the program template is already created
            if (Host.OnlineState.OnlineApplication != Guid.Empty && !string.IsNullOrEmpty(Host.OnlineState.InstancePath))
            {
                // "Go To Instance" command in Monitoring Mode
                MouseDown_TriggerGoToInstance(element, cell, cmdMgr2, blocknameIndex);
                return;
            }
            else
            {
                // "Go To Definition" command in Simulation or Invalid Monitoring Mode
                MouseDown_TriggerGoToDefinition(element, cell, cmdMgr2, blockNameTc, blocknameIndex);
                return;
            }
        }

        /// <summary>
        /// The block name cell replaces the element cell in the selection only for the duration of
        /// the command, and the original selection is restored afterwards. That swap is skipped
        /// when online with a non-empty preselection for an external instance. The command runs
        /// only if it is registered.
        /// </summary>
        private void MouseDown_TriggerGoToDefinition(ICFCElement element, GfxCell cell, ICommandManager2 cmdMgr2,
            CFCTextCell blockNameTc, int blocknameIndex)
        {
            string instanceText;
            Guid parentApp;
            bool onlineMode = IsParentApplicationOnline(out parentApp);
            GetInstanceTextCell(element, blocknameIndex, out instanceText);
            // check if the call is local or external,
            // if external then doesn't use online selection 
            bool NoSelectionSpecified = !onlineMode || string.IsNullOrEmpty(GetOnlinePreselectionForExternalInstance(instanceText));
            if (NoSelectionSpecified)
            {
                cell.Selected = false;
                blockNameTc.Selected = true;
            }
            if (cmdMgr2.GetCommand(Common.GUID_GOTODEFINITIONCOMMAND) != null)
            {
                // Make sure DDNotification class isn't already in DnD mode.
                // This could happen since DDNotification is a singleton and the user clicks the right mouse-button
                // while he's dragging with the left button.
                DragAndDropHelper.Singleton.DnDSuppressed = true;
                cmdMgr2.ExecuteStandardCommand(Common.GUID_GOTODEFINITIONCOMMAND, false);
            }
            if (NoSelectionSpecified)
            {
                cell.Selected = true;
                blockNameTc.Selected = false;
            }
        }

        /// <summary>
        /// When the element has a non-empty instance name with an existing cell, that cell replaces
        /// the element cell in the selection while the command runs. The original selection is
        /// restored afterwards; without an instance name the selection is left as it is.
        /// </summary>
        private void MouseDown_TriggerGoToInstance(ICFCElement element, GfxCell cell, ICommandManager2 cmdMgr2, int blocknameIndex)
        {
            string instanceText;
            CFCTextCell instaceNameTc = GetInstanceTextCell(element, blocknameIndex, out instanceText);
            // not all programs have an instance name, if no instance-name => no selection
            bool hasInstanceName = !string.IsNullOrEmpty(instanceText) && instaceNameTc != null;
            if (hasInstanceName)
            {
                cell.Selected = false;
                instaceNameTc.Selected = true;
            }
            // select the program call in running instances and trigger the command
            if (cmdMgr2.GetCommand(Common.GUID_GOTOINSTANCECOMMAND) != null)
            {
                // Make sure DDNotification class isn't already in DnD mode.
                // This could happen since DDNotification is a singleton and the user clicks the right mouse-button
                // while he's dragging with the left button.
                DragAndDropHelper.Singleton.DnDSuppressed = true;
                cmdMgr2.ExecuteStandardCommand(Common.GUID_GOTOINSTANCECOMMAND, false);
            }
            if (hasInstanceName)
            {
                cell.Selected = true;
                instaceNameTc.Selected = false;
            }
        }

        /// <summary>
        /// The instance name is expected directly after the block name, at blocknameIndex + 1. If
        /// Texts is too short, the result is null with an empty instanceText. If the text exists
        /// but has no text cell, both the cell and instanceText come back null.
        /// </summary>
        private CFCTextCell GetInstanceTextCell(ICFCElement element, int blocknameIndex, out string instanceText)
        {
            CFCTextCell instaceNameTc = null;
            instanceText = string.Empty;
            int instanceNameIndex = blocknameIndex + 1; // Instance Name or prototype name is at the index below the blockname
            if (element.Texts.Count > instanceNameIndex)
            {
                ICFCText instanceName = element.Texts[instanceNameIndex] as ICFCText;
                instaceNameTc = GetCellForItem(instanceName.Id) as CFCTextCell;
                instanceText = instaceNameTc?.Text;
            }
            return instaceNameTc;
        }
        #endregion
    }

    #endregion
}
