/*
 * Paints the overlay layer of the CFC editor canvas. For each grid cell in the clip region plus a
 * one-cell margin, it reads the connection ids on the cell's four sides from the routing table and
 * caches them by cell index. It then derives shadow colors for selected or colliding connections
 * and pens from the monitoring data or the connection color table. It draws the shadows first and
 * the connection segments over them. Later layers are painted in order over that grid: rubber
 * line, watch boxes, unroutable connections, page-selection text, padlocks, rearrange line and
 * replacement hint. The replacement hint fields are written by UpdateReplacementHint and read by
 * PaintReplacementHint, and the two button-bounds properties place buttons in the control's
 * top-right corner.
 */
#region Using Directives
using System;
using System.Drawing;
using PELTELOR.ElreVia;

using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using System.Collections;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Utilities;
#endregion
using System.Diagnostics;

namespace PELTELOR.ElreVia.CFCEditor{
	/// <summary>
	/// Zwischenschicht als Adapterklasse zwischen dem P-Code-CFC-Editor und dem GfxEditor
	/// </summary>

	#region GfxEdAdapter 

	internal partial class GfxEdAdapter : ICFCViewModel, IDisposable, ICFCRoutedViewModel
	{
        /// <summary>
        /// Each layer is drawn in a fixed order, so anything drawn later in this method covers what
        /// was drawn before it, and the hint box ends up on top of everything.
        /// </summary>
        private void OnAdditionalPaint(object sender, PaintEventArgs e)
        {
            // The control bounds are converted to a canvas rectangle. This is the region used when
            // the connection color table is rebuilt below.
            Rectangle visibleCanvas = Control.RectangleToCanvas(Control.Bounds);

            // Called on Host for its effect; the returned value is not used in this method.
            Host.GetReducedImplementationObject(false);

            // Remembers the canvas rectangle of the current paint in a field, so it can be
            // compared with the next one.
            if (visibleCanvas != _lastVisibleCanvas)
            {
                _lastVisibleCanvas = visibleCanvas;
            }

            // Refresh connection colors
            if (_bRefreshColors)
            {
                // The color table is rebuilt only when _bRefreshColors is set, and only from the
                // connections of the page inside the visible canvas. Clearing the flag afterwards
                // limits the refill to once per request, and _scrollTime is reset at the same
                // time.
                RefillConnectionColorTable(Common.GetPageConnections(this, visibleCanvas), true);
                _scrollTime = null;
                _bRefreshColors = false;
            }

            // needed for shadows
            LHashSet<long> selectedConnectionIds = GetSelectedConnectionIds();
            // Without a routing table no connection segments or shadows are drawn at all; only the
            // overlay layers further down are painted.
            if (_routingTable != null)
            {
                // The collision ids are copied into a HashSet so that each Contains call in
                // GetShadowColor is a hash lookup, which matters because it runs for every side of
                // every cell.
                HashSet<long> collisionConnectionIds = new HashSet<long>(_routingTable.GetCollisionConnectionIds());

                LList<ICFCMonitoringConnection> monitoredConnections;
                // An empty list stands in when there is no inline monitoring, so
                // GetPenForConnection falls back to the color table.
                if(InlineMonitoring != null)
                    monitoredConnections = InlineMonitoring.MonitoredConnections;
                else
                    monitoredConnections = new LList<ICFCMonitoringConnection>();

                // The clip rectangle is converted to grid units, and the loops run inclusively
                // from Left-1 to Left+Width+1. For example, Left=4 and Width=3 visits x=3 through
                // x=8, so cells only partly inside the clip region are painted as well.
                Rectangle visibleGrid = PixelToGrid(e.ClipRectangle);
                // Schleife einen Zeilenindex mehr in jede Richtung durchlaufen !!!
                for (int x = visibleGrid.Left - 1; x <= visibleGrid.Left + visibleGrid.Width + 1; x++)
                {
                    for (int y = visibleGrid.Top - 1; y <= visibleGrid.Top + visibleGrid.Height + 1; y++)
                    {
                        IList<long> leftConnectionIds = null;
                        IList<long> topConnectionIds = null;
                        IList<long> rightConnectionIds = null;
                        IList<long> bottomConnectionIds = null;
                        
                        // GetIndex folds x and y into one int key shared by all four side caches.
                        // Entries stay in these fields across paint calls, and nothing in this
                        // method removes them.
                        int indexcache = SparsePointArray.GetIndex(x, y);

                        // ToList materializes the routing table result once, so later reads use
                        // the cached list instead of asking the routing table again.
                        if (!_leftConnectionIndexCache.TryGetValue(indexcache,out leftConnectionIds))
                        {
                            leftConnectionIds = _routingTable.GetLeftConnectionIds(x, y).ToList();
                            _leftConnectionIndexCache[indexcache] = leftConnectionIds;
                        }
                        
                        if (!_topConnectionIndexCache.TryGetValue(indexcache, out topConnectionIds))
                        {
                            topConnectionIds = _routingTable.GetTopConnectionIds(x, y).ToList();
                            _topConnectionIndexCache[indexcache] = topConnectionIds; 
                        }
                       
                        if (!_rightConnectionIndexCache.TryGetValue(indexcache, out rightConnectionIds))
                        {
                            rightConnectionIds = _routingTable.GetRightConnectionIds(x, y).ToList();
                            _rightConnectionIndexCache[indexcache] = rightConnectionIds;
                        }
                        
                        if (!_bottomConnectionIndexCache.TryGetValue(indexcache, out bottomConnectionIds))
                        {
                            bottomConnectionIds = _routingTable.GetBottomConnectionIds(x, y).ToList();
                            _bottomConnectionIndexCache[indexcache] = bottomConnectionIds;
                        }


                        // Both flags are passed to DrawConnection so it can mark joints and
                        // control points at this cell.
                        bool isJoint = _routingTable.IsJoint(x, y);
                        bool isControlpoint = _routingTable.IsControlpoint(x, y);

                        bool isAnySelectedConnectionAControlpoint = false;
                        // Only for control-point cells, each selected connection's routing points
                        // are searched for a control point at exactly (x, y). This costs one
                        // lookup per selected connection per control-point cell, and the loop
                        // keeps running after the first match.
                        if (isControlpoint)
                        {
                            foreach (long connectionId in selectedConnectionIds)
                            {
                                ICFCRoutingConnection connection = Common.CreateCFCRoutingConnection(connectionId, Host);
                                ICFCPoint[] points = Host.RoutingImplementationObject.RoutingPaths.GetPoints(connection);
                                if (points != null && points.Any(p => p.IsControlpoint && p.X == x && p.Y == y))
                                    isAnySelectedConnectionAControlpoint = true;
                            }
                        }
                        
                        Color? leftShadowColor = null;
                        Color? topShadowColor = null;
                        Color? rightShadowColor = null;
                        Color? bottomShadowColor = null;
                        
                        // When nothing is selected and nothing collides, all four colors stay null
                        // and DrawShadows returns immediately.
                        if (selectedConnectionIds.Any() || collisionConnectionIds.Any())
                        {
                            // shadow for the left connection
                            leftShadowColor = GetShadowColor(leftConnectionIds, selectedConnectionIds, collisionConnectionIds);
                            // shadow for the top connection
                            topShadowColor = GetShadowColor(topConnectionIds, selectedConnectionIds, collisionConnectionIds);
                            // shadow for the right connection
                            rightShadowColor = GetShadowColor(rightConnectionIds, selectedConnectionIds, collisionConnectionIds);
                            // shadow for the bottom connection
                            bottomShadowColor = GetShadowColor(bottomConnectionIds, selectedConnectionIds, collisionConnectionIds);
                        }
                        
                        Point point = new Point(x, y);
                        // Shadows are drawn before the connection lines of the same cell, so the
                        // lines paint over them.
                        DrawShadows(e.Graphics, point, leftShadowColor, topShadowColor, rightShadowColor, bottomShadowColor);

                        // A pen is null when that side has no connection ids or when the color
                        // table is null.
                        Pen leftPen = GetPenForConnection(leftConnectionIds, monitoredConnections);
                        Pen topPen = GetPenForConnection(topConnectionIds, monitoredConnections);
                        
                        Pen rightPen = GetPenForConnection(rightConnectionIds, monitoredConnections);
                        Pen bottomPen = GetPenForConnection(bottomConnectionIds, monitoredConnections);

                        DrawConnection(e.Graphics, point, leftPen, topPen, rightPen, bottomPen, isJoint, isControlpoint,
                                       isAnySelectedConnectionAControlpoint);
                    }
                }

            }

            // While a line segment is being dragged, this previews it moved to the mouse's grid
            // position. Dashed legs join the original endpoints to the moved ones.
            if (_lineSegment != null && _bPaintRubberline)
            {
                Point point = GetGridPointMousePosition();
                Pen pen = new Pen(Brushes.Gray);
                pen.DashStyle = System.Drawing.Drawing2D.DashStyle.DashDot;

                switch (_lineSegment.Orientation)
                {
                    case PELTELOR.ElreVia.CFCObject.Orientation.Horizontal:
                        {
                            // A horizontal segment only moves in Y. For example, start (2,5), end
                            // (8,5) and mouse y=7 give diff=2, and the lines run through the cell
                            // centers of (2,5), (2,7), (8,7) and (8,5).
                            int diff = point.Y - _lineSegment.StartPoint.Y;
                            Point p1;
                            Point p2;
                            p1 = MakeCenterPoint(GridToPixel(new Point(_lineSegment.StartPoint.X, _lineSegment.StartPoint.Y + diff)), GridSize);
                            p2 = MakeCenterPoint(GridToPixel(new Point(_lineSegment.EndPoint.X, _lineSegment.EndPoint.Y + diff)), GridSize);
                            e.Graphics.DrawLine(pen, MakeCenterPoint(GridToPixel(_lineSegment.StartPoint.ToPoint()), GridSize), p1);
                            e.Graphics.DrawLine(pen, p1, p2);
                            e.Graphics.DrawLine(pen, p2, MakeCenterPoint(GridToPixel(_lineSegment.EndPoint.ToPoint()), GridSize));
                            break;
                        }
                    case PELTELOR.ElreVia.CFCObject.Orientation.Vertical:
                        {
                            // A vertical segment only moves in X: diff is the mouse column minus
                            // the start column, and it is added to both endpoints' X.
                            int diff = point.X - _lineSegment.StartPoint.X;
                            Point p1;
                            Point p2;                  
                            p1 = MakeCenterPoint(GridToPixel(new Point(_lineSegment.StartPoint.X + diff, _lineSegment.StartPoint.Y)), GridSize);
                            p2 = MakeCenterPoint(GridToPixel(new Point(_lineSegment.EndPoint.X + diff, _lineSegment.EndPoint.Y)), GridSize);
                            e.Graphics.DrawLine(pen, MakeCenterPoint(GridToPixel(_lineSegment.StartPoint.ToPoint()), GridSize), p1);
                            e.Graphics.DrawLine(pen, p1, p2);
                            e.Graphics.DrawLine(pen, p2, MakeCenterPoint(GridToPixel(_lineSegment.EndPoint.ToPoint()), GridSize));
                            break;
                        }
                }
            }
            
            // Draw monitoring watchboxes
            if (InlineMonitoring != null)
            {
                // Watch box locations are recomputed on every paint from the current cell
                // positions, so they follow moved boxes.
                foreach (WatchBox watchBox in InlineMonitoring.GetWatchBoxes())
                {
                    Debug.Assert(watchBox.Item != null);

                    ICFCItem wbItem = watchBox.Item;
                    GfxCell wbCell = GetCellForItem(wbItem.Id);
                    
                    if (wbCell != null)
                    {
                        // For text cells, the owner's AbsoluteLocation is added to the cell's
                        // Right or Top to get the box position; other cells use Right and Top
                        // directly.
                        if (wbCell is CFCTextCell)
                        {
                            var owner = wbCell.Parent;
                            if (owner != null)
                            {
                                // A text that is an element's input text puts the watch box to the
                                // left of the owner, with the box's right edge at the owner's left
                                // edge. Any other text puts it just right of the cell.
                                if (wbItem.OwningList != null && wbItem.OwningList.Owner != null
                                    && wbItem.OwningList.Owner is ICFCElement
                                    && Common.IsElementTextInputText((ICFCElement)wbItem.OwningList.Owner, wbItem))
                                {
                                    // The Y position is the owner's Y plus the cell's Top minus
                                    // half a grid, plus 1. For example, GridSize 16, Top 40 and
                                    // owner Y 100 give 100+32+1=133.
                                    watchBox.Location = new Point(owner.AbsoluteLocation.X - watchBox.Size.Width,
                                                                  owner.AbsoluteLocation.Y + (wbCell.Top-(GridSize / 2)) + 1);
                                }
                                else
                                {
                                    watchBox.Location = new Point(owner.AbsoluteLocation.X + wbCell.Right + 1,
                                                                  owner.AbsoluteLocation.Y + (wbCell.Top - (GridSize / 2)) + 1);
                                }
                            }
                        }
                        else
                            watchBox.Location = new Point(wbCell.Right + 1, wbCell.Top - GridSize / 2 + 1);
                        // The location is updated even for a box that CheckWatchboxOverlap
                        // reports; only its painting is skipped.
                        if (!InlineMonitoring.CheckWatchboxOverlap(watchBox))
                            watchBox.Paint(e.Graphics, GridSize, Color.White);
                    }
                }
            }


            // show explicitly unroutable connections being routed by standard method
            if (_routingTable != null)
            {
                // Unroutable connections are drawn as straight lines from start cell to end cell.
                // The half-grid offset moves each point from the cell's top-left corner to its
                // center.
                foreach (UnroutableConnection uc in _routingTable.UnroutableConnections)
                {
                    Point start = GridToPixel(uc.StartPoint);
                    Point end = GridToPixel(uc.EndPoint);
                    start.Offset(GridSize/2, GridSize/2);
                    end.Offset(GridSize/2, GridSize/2);

                    // A selected unroutable connection gets a 4-pixel dark red underlay, and the
                    // same gray line as unselected ones is drawn on top of it.
                    if (_selectedUnroutableConnnections.Contains(uc.ConnectionId))
                    {
                        e.Graphics.DrawLine(new Pen(Color.DarkRed, 4.0f), start, end);
                        e.Graphics.DrawLine(Pens.DarkGray, start, end);
                    }
                    else
                        e.Graphics.DrawLine(Pens.DarkGray, start, end);
                }

                // Zero selected pages shows NoPageSelected, more than one shows
                // MultiplePagesSelected, and exactly one gives null, so no text is drawn. The text
                // is centered in the client rectangle.
                if (Host.SelectedPageIds != null)
                {
                    string text = Host.SelectedPageIds.Length == 0
                                      ? Strings.NoPageSelected
                                      : Host.SelectedPageIds.Length > 1 ? Strings.MultiplePagesSelected : null;
                    if (text != null)
                    {
                        StringFormat format = new StringFormat();
                        format.LineAlignment = StringAlignment.Center;
                        format.Alignment = StringAlignment.Center;
                        e.Graphics.DrawString(text, Control.Font, _standardBrush, Control.ClientRectangle, format);
                    }
                }

                // show padlocks if the connections routing is changed automatically
                if (Host.RoutingImplementationObject.RoutingPaths is ICFCConnectionPathTable3)
                {
                    // For each selected connection, the model connection and its routed
                    // counterpart are looked up. If the routed one is unlocked, padlock rectangles
                    // keyed by both pin ids are removed; if it is locked and the model connection
                    // was found, padlocks are drawn on its pin cells.
                    foreach (var connectionID in selectedConnectionIds)
                    {
                        var connection =
                            Host.ImplementationObject.Find(connectionID) as ICFCConnection;
                        var routedConnection =
                            (Host.RoutingImplementationObject.RoutingPaths as ICFCConnectionPathTable3).GetConnection(
                                connectionID) as ICFCRoutingConnection2;

                        if (routedConnection != null)
                        {
                            if (routedConnection != null && !routedConnection.IsLocked)
                            {
                                // in this case the padlock rectangle from pencils on mouse up must be removed when paint is finished
                                Control.PadLockRectangles.Remove(connection.SourcePinId);
                                Control.PadLockRectangles.Remove(connection.DestinationPinId);
                            }
                            else if (connection != null)
                            {
                                // Collects the destination pin cell, then the source pin cell,
                                // keeping only those that are CFCPinCell.
                                LList<CFCPinCell> pins = new LList<CFCPinCell>();
                                GfxCell pincell = GetCellForItem(connection.DestinationPinId);
                                if (pincell != null && pincell is CFCPinCell)
                                {
                                    pins.Add(pincell as CFCPinCell);
                                }
                                pincell = GetCellForItem(connection.SourcePinId);
                                if (pincell != null && pincell is CFCPinCell)
                                {
                                    pins.Add(pincell as CFCPinCell);
                                }

                                foreach (CFCPinCell pincellToUse in pins)
                                {
                                    pincellToUse.DrawPadLock(e);
                                }
                            }
                        }
                    }
            }
                    
            }
            
            #region rearrange box pin lines

            // draw a line from the box to the mouse position if an rearrange action is ongoing.
            if (_dndRearrangeBoxPinsStart != Point.Empty && _dndRearrangeBoxPinsEnd != Point.Empty)
            {
                // Point.Empty marks "no rearrange in progress", so the line is drawn only when
                // both drag endpoints have been set.
                e.Graphics.DrawLine(CstPaintColorItems.PenCommonSelectedConnection, _dndRearrangeBoxPinsStart, _dndRearrangeBoxPinsEnd);
            }

            #endregion

            #region instance ->arbitrary box

            // paint replacement hint
            if (_replacementHintPoint != Point.Empty)
            {
                // The hint is painted last, so it sits on top of connections and watch boxes.
                PaintReplacementHint(e);
            }

            #endregion
        }//== OnAdditionalPaint

        /// <summary>
        /// The box width is the measured text width plus one GridSize, and its height is one
        /// GridSize. For example, 80-pixel text with GridSize 16 gives a 96×16 box with the text
        /// inset 8 pixels. Its 2-pixel border is dashed with a 2-on, 2-off pattern.
        /// </summary>
        private void PaintReplacementHint(PaintEventArgs e)
        {
            string text = _replacementHintString;
            Point point = _replacementHintPoint;
            // An empty hint string paints nothing, even when a hint point is set.
            if (text != string.Empty)
            {
                int stringWidth;
                using (Graphics g = Control.CreateGraphics())
                    stringWidth = g.MeasureString(text, Control.Font).ToSize().Width;
                Size s = new Size(stringWidth + GridSize, GridSize);
                Rectangle r = new Rectangle(point, s);
                Rectangle rBorder = new Rectangle(point, s);
                using (Brush b = new SolidBrush(CstPaintColorItems.BackColorComment))
                using (Brush foreBrush = new SolidBrush(CstPaintColorItems.ForeColorComment))
                using (Pen borderPen = new Pen(CstPaintColorItems.BrushCommonDefaultPinsAndConnections, 2))
                {
                    borderPen.DashPattern = new float[] { 2, 2 };  
                    e.Graphics.FillRectangle(b, r);
                    e.Graphics.DrawRectangle(borderPen, rBorder);
                    e.Graphics.DrawString(text, Control.Font, foreBrush, new Point(point.X + (GridSize / 2), point.Y));
                }
            }
        }

        /// <summary>
        /// this function updates the drop hint string.
        /// </summary>
        private void UpdateReplacementHint(Point pointCanvas, ItemType typeToUse = ItemType.Undefined, GfxCell targetCell = null)
        {
            // just update the replacement hint. 
            _replacementHintPoint = pointCanvas;

            // Point.Empty clears the hint string, but the method goes on. With the default
            // Undefined type no case below matches, so the string stays empty.
            if (pointCanvas == Point.Empty)
            {
                _replacementHintString = string.Empty;
                Control.Refresh();
            }

            // adjust the point, if it is a target cell with an instance variable (instance or function block box). this prevents the default cursor to hide the text.
            if (targetCell != null && typeToUse != ItemType.ObjectReplaceable)
            {
                // The hint is moved to the top-right corner of the target cell. For example,
                // bounds X=100, Width=60, Y=40 give (160,40).
                _replacementHintPoint = new Point(targetCell.Bounds.X + targetCell.Bounds.Width, targetCell.Bounds.Y);
            }

            // set the string according of the current action type.
            switch (typeToUse)
            {
                // Input, output and instance input variables show the replace text,
                // ObjectReplaceable shows insert-in-between, and Composition and Method show "+".
                // Any other type leaves the previous string in place.
                case ItemType.IoInputVariable:
                case ItemType.IoOutputVariable:
                case ItemType.InstanceInputVariable:
                    _replacementHintString = Strings.DragAndDropReplace;
                    Control.Refresh();
                    break;
                case ItemType.ObjectReplaceable:
                    _replacementHintString = Strings.DragAndDropInsertInBetween;
                    Control.Refresh();
                    break;
                case ItemType.Composition:
                case ItemType.Method:
                    _replacementHintString = "+";
                    Control.Refresh();
                    break;
            }

            // just to be sure :-)
            Control.Refresh();
        }


        /// <summary>
        /// A connection counts as selected when the cell of its source pin or of its destination
        /// pin is selected. The visitor filters the implementation object's items with this test,
        /// and the matching ids are returned as a set, which is empty when nothing is selected.
        /// </summary>
        private PELTELOR.ElreVia.Utilities.LHashSet<long> GetSelectedConnectionIds()
        {
            CollectItemsVisitor cv = new CollectItemsVisitor(item =>
                                                                 {
                                                             ICFCConnection connection = item as ICFCConnection;
                                                             if (connection == null)
                                                                 return false;

                                                             // connection selected?
                                                             GfxCell sourceCell =
                                                                 GetCellForItem(connection.SourcePinId);
                                                             if (sourceCell != null && sourceCell.Selected)
                                                                 return true;

                                                             GfxCell destinationCell =
                                                                 GetCellForItem(connection.DestinationPinId);
                                                             if (destinationCell != null && destinationCell.Selected)
                                                                 return true;

                                                             return false;
                                                         });
            // The visitor walks Host.ImplementationObject; the items it collected are then read
            // from cv.Result.
            Host.ImplementationObject.Accept(cv);

            LHashSet<long> set = new LHashSet<long>();
            foreach (ICFCItem item in cv.Result)
                set.Add(item.Id);

            return set;
        }
     
        
        /// <summary>
        /// The drawing pattern depends on which sides have a color. Four sides give four corner
        /// shadows. Three sides give a line along the two opposite sides plus the corners toward
        /// the third. Two adjacent sides give corners, and two opposite sides give a full line.
        /// Left or right alone gives a half line to the center. A lone top or a lone bottom matches
        /// no branch and draws nothing.
        /// </summary>
        private void DrawShadows(Graphics graphics, Point point, Color? leftShadowColor, Color? topShadowColor,
                                 Color? rightShadowColor, Color? bottomShadowColor)
        {
            // no shadows at all
            if (leftShadowColor == null && topShadowColor == null && rightShadowColor == null && bottomShadowColor == null)
                return;
   
            // The anchor points are the cell's edge midpoints and center. For example, GridSize 16
            // and pixel (32,48) give left (32,56), top (40,48), right (48,56), bottom (40,64) and
            // center (40,56).
            Point pixel = GridToPixel(point);

            Point left = new Point(pixel.X, pixel.Y + GridSize / 2);
            Point top = new Point(pixel.X + GridSize / 2, pixel.Y);
            Point right = new Point(pixel.X + GridSize, pixel.Y + GridSize / 2);
            Point bottom = new Point(pixel.X + GridSize / 2, pixel.Y + GridSize);
            Point center = new Point(pixel.X + GridSize / 2, pixel.Y + GridSize / 2);


            PointFlags flags = _routingTable.GetPointFlags(point);

            #region all shadows
            if (leftShadowColor != null && topShadowColor != null && rightShadowColor != null &&
                bottomShadowColor != null)
            {
                // left corners
                DrawCornerShadow(graphics, new Point[] {left, center, top}, (Color)leftShadowColor, new Point(-1, -1));
                // The offset sign picks the direction each corner shadow moves: (1,-1) shifts
                // right and up, (-1,1) left and down, (1,1) right and down.
                DrawCornerShadow(graphics, new[] {right, center, top}, (Color)leftShadowColor, new Point(1, -1));
                DrawCornerShadow(graphics, new[] {left, center, bottom}, (Color)leftShadowColor, new Point(-1, 1));
                DrawCornerShadow(graphics, new[] {right, center, bottom}, (Color)leftShadowColor, new Point(1, 1));
            }
            #endregion
            #region 3 shadows
            else if (leftShadowColor != null && topShadowColor != null && rightShadowColor != null &&
                     bottomShadowColor == null)
            {
                // left-right lines
                DrawLineShadow(graphics, left, right, (Color)leftShadowColor, false, true, LineShadowMode.Below);
                // left corner
                DrawCornerShadow(graphics, new Point[] {left, center, top}, (Color)leftShadowColor, new Point(-1, -1));
                // right corner
                DrawCornerShadow(graphics, new[] {right, center, top}, (Color)leftShadowColor, new Point(1, -1));
            }
            else if (leftShadowColor != null && topShadowColor == null && rightShadowColor != null &&
                     bottomShadowColor != null)
            {
                // left-right lines
                DrawLineShadow(graphics, left, right, (Color)leftShadowColor, false, true, LineShadowMode.Above);
                // left corner
                DrawCornerShadow(graphics, new Point[] {left, center, bottom}, (Color)leftShadowColor, new Point(-1, 1));
                // right corner
                DrawCornerShadow(graphics, new[] {right, center, bottom}, (Color)leftShadowColor, new Point(1, 1));
            }
            else if (leftShadowColor != null && topShadowColor != null && rightShadowColor == null &&
                     bottomShadowColor != null)
            {
                // top-bottom lines
                DrawLineShadow(graphics, top, bottom, (Color)leftShadowColor, true, false, LineShadowMode.Right);
                // top corners
                DrawCornerShadow(graphics, new Point[] {left, center, top}, (Color)leftShadowColor, new Point(-1, -1));
                // bottom corners
                DrawCornerShadow(graphics, new[] {left, center, bottom}, (Color)leftShadowColor, new Point(-1, 1));
            }
            else if (leftShadowColor == null && topShadowColor != null && rightShadowColor != null &&
                     bottomShadowColor != null)
            {
                // top-bottom lines
                DrawLineShadow(graphics, top, bottom, (Color)topShadowColor, true, false, LineShadowMode.Left);
                // top corners
                DrawCornerShadow(graphics, new Point[] { right, center, top }, (Color)topShadowColor, new Point(1, -1));
                // bottom corners
                DrawCornerShadow(graphics, new[] { right, center, bottom }, (Color)topShadowColor, new Point(1, 1));
            }
            #endregion
            #region 2 shadows
            else if (leftShadowColor != null && topShadowColor != null && rightShadowColor == null &&
                     bottomShadowColor == null)
            {
                // left and top corners
                DrawCornerShadow(graphics, new Point[] { left, center, top }, (Color)topShadowColor, new Point(-1, -1));
                // This draws the same left-center-top polyline again with the opposite offset, so
                // shadows appear on both sides of the corner.
                DrawCornerShadow(graphics, new Point[] { left, center, top }, (Color)topShadowColor, new Point(1, 1));
            }
            else if (leftShadowColor != null && topShadowColor == null && rightShadowColor == null &&
                     bottomShadowColor != null)
            {
                // left and bottom corners
                DrawCornerShadow(graphics, new Point[] { left, center, bottom }, (Color)leftShadowColor, new Point(-1, 1));
                // This redraws the left-center-bottom corner with the opposite offset.
                DrawCornerShadow(graphics, new Point[] { left, center, bottom }, (Color)leftShadowColor, new Point(1, -1));
            }
            else if (leftShadowColor == null && topShadowColor != null && rightShadowColor != null &&
                     bottomShadowColor == null)
            {
                // top and right corners
                DrawCornerShadow(graphics, new Point[] { right, center, top }, (Color)topShadowColor, new Point(1, -1));
                // This redraws the right-center-top corner with the opposite offset.
                DrawCornerShadow(graphics, new Point[] { right, center, top }, (Color)topShadowColor, new Point(-1, 1));
            }
            else if (leftShadowColor == null && topShadowColor == null && rightShadowColor != null &&
                     bottomShadowColor != null)
            {
                // right and bottom corners
                DrawCornerShadow(graphics, new Point[] { right, center, bottom }, (Color)rightShadowColor, new Point(1, 1));
                // This redraws the right-center-bottom corner with the opposite offset.
                DrawCornerShadow(graphics, new Point[] { right, center, bottom }, (Color)rightShadowColor, new Point(-1, -1));
            }
            else if (leftShadowColor != null && topShadowColor == null && rightShadowColor != null &&
                     bottomShadowColor == null)
            {
                // left-right line
                DrawLineShadow(graphics, left, right, (Color)rightShadowColor, false, true, LineShadowMode.Full);
            }
            else if (leftShadowColor == null && topShadowColor != null && rightShadowColor == null &&
                     bottomShadowColor != null)
            {
                // top-bottom line
                DrawLineShadow(graphics, top, bottom, (Color)topShadowColor, true, false, LineShadowMode.Full);
            }
            #endregion
            #region 1 shadow
            else if (leftShadowColor == null && topShadowColor == null && rightShadowColor != null &&
                     bottomShadowColor == null)
            {
                // Only the right side is shadowed, so the line runs from the center to the right
                // edge.
                DrawLineShadow(graphics, center, right, (Color) rightShadowColor, false, true, LineShadowMode.Full);
            }
            else if (leftShadowColor != null && topShadowColor == null && rightShadowColor == null &&
                     bottomShadowColor == null)
            {
                // Only the left side is shadowed, so the line runs from the left edge to the
                // center.
                DrawLineShadow(graphics, left, center, (Color)leftShadowColor, false, true, LineShadowMode.Full);
            }
            #endregion
        }
       
        
        /// <summary>
        /// Draws SHADOW_WIDTH parallel polylines. The first pass is shifted by SHADOW_DISTANCE
        /// times the offset, and each later pass moves one more pixel, with alpha falling linearly
        /// from 255. If SHADOW_WIDTH were 4, the alphas would be 255, 192, 128 and 64.
        /// </summary>
        private void DrawCornerShadow(Graphics g, Point[] points, Color shadowColor, Point offset)
        {
            Debug.Assert(g != null);

            Color baseColor = shadowColor;
            bool first = true;

            // Point is a struct, so shifting elements of the cloned array leaves the caller's
            // array untouched.
            Point[] currentPoints = (Point[])points.Clone();
            // Only three-point corners are supported; any other length returns before anything is
            // drawn.
            if (points.Length != 3)
                return;
            // Point 0 moves only in Y, point 2 only in X, and the middle point in both. With
            // [left, center, top], each leg therefore slides along its own axis and the corner
            // keeps its shape.
            for (int width = 0; width < Common.SHADOW_WIDTH; width++)
            {
                for (int i = 0; i < currentPoints.Length; i++)
                {
                    if (i == 0)
                    {
                        currentPoints[i].Y += first ? Common.SHADOW_DISTANCE*offset.Y : offset.Y;
                    }
                    else if (i == 1)
                    {
                        currentPoints[i].Y += first ? (Common.SHADOW_DISTANCE*offset.Y) : offset.Y;
                        currentPoints[i].X += first ? (Common.SHADOW_DISTANCE*offset.X) : offset.X;
                    }
                    else if (i == 2)
                    {
                        currentPoints[i].X += first ? Common.SHADOW_DISTANCE*offset.X : offset.X;
                    }
                }
                first = false;
                Color color = Color.FromArgb(0xff - (0xff*width/Common.SHADOW_WIDTH), baseColor);
                using (Pen pen = new Pen(color))
                {
                    g.DrawLines(pen, currentPoints);
                }
            }
        }


        /// <summary>
        /// The first id in list order that is colliding or selected decides the color, and
        /// collision is checked first for each id. An id that is both colliding and selected
        /// therefore gets the collision color. The result is null for an empty list or when no id
        /// matches.
        /// </summary>
        private Color? GetShadowColor(IEnumerable<long> connectionIds, LHashSet<long> selectedConnectionIds, IEnumerable<long> collisionConnectionIds)
        {
            Color? shadowColor = null;
            // repeat the procedure for each connection
            foreach (long connectionId in connectionIds)
            {
                if (collisionConnectionIds.Contains(connectionId))
                {
                    shadowColor = Common.SHADOW_COLLISION_COLOR;
                    break;
                }

                if (selectedConnectionIds.Contains(connectionId))
                {
                    shadowColor = Common.SHADOW_COLOR;
                    break;
                }
            }
            return shadowColor;
        }

        
        /// <summary>
        /// Returns the monitoring pen of the first monitored id that has a non-null pen. Otherwise
        /// it returns the pen of the last id in the list, from the color table or the default pen.
        /// The result is null when the color table is null or the list is empty.
        /// </summary>
        private Pen GetPenForConnection(IList<long> connectionIds, LList<ICFCMonitoringConnection> monitoredConnections)
        {
            Pen pen = null;
            if (_connectionColorTable != null)
            {
                foreach (long connectionId in connectionIds)
                {
                    if (InlineMonitoring != null && monitoredConnections != null
                        && monitoredConnections.Any(p => p.ConnectionId == connectionId))
                    {
                        Pen monPen = Common.GetPenForConnection(
                            monitoredConnections.First(p => p.ConnectionId == connectionId), this);
                        if (monPen != null)
                            return monPen;
                    }
                    // A null entry in the color table falls back to the common default pen for
                    // pins and connections.
                    pen = (Pen)_connectionColorTable[connectionId] ?? CstPaintColorItems.PenCommonDefaultPinsAndConnections;
                }
            }

            return pen;
        }

        /// <summary>
        /// Lazily yields the colliding connections whose source or destination pin cell is not
        /// fully inside the visible canvas. An id is yielded twice when both pins are outside. Null
        /// or empty input, or a null implementation object, yields nothing.
        /// </summary>
        private IEnumerable<long> GetInvisibleCollisionConnections(ICFCImplementationObject implementationObject, IEnumerable<long> collisionConnections, Rectangle visibleCanvas)
        {
            if (collisionConnections != null && collisionConnections.Count() != 0)
            {
                if (implementationObject == null)
                    yield break;
                foreach (long connectionId in collisionConnections)
                {
                    ICFCConnection connection = implementationObject.Find(connectionId) as ICFCConnection;
                    if (connection != null)
                    {
                        GfxCell sCell = GetCellForItem(connection.SourcePinId);
                        if (sCell != null && !visibleCanvas.Contains(sCell.RectangleToCanvas(sCell.DisplayRectangle)))
                            yield return connectionId;

                        GfxCell dCell = GetCellForItem(connection.DestinationPinId);
                        if (dCell != null && !visibleCanvas.Contains(dCell.RectangleToCanvas(dCell.DisplayRectangle)))
                            yield return connectionId;
                    }
                }
            }
        }

        /// <summary>
        /// A 20×20 button at y=3, placed 23 pixels left of the right edge. It moves 23 more pixels
        /// left when the namespace toggle button is shown. For example, Width 500 with the toggle
        /// shown gives X=454, and a visible vertical scroll bar shifts it left by the scroll bar
        /// width.
        /// </summary>
        internal Rectangle ExplicitRoutingButtonBounds
        {
            get
            {
                Rectangle btnBounds = new Rectangle(Control.Width - 23 - (DrawToggleNamespaceVisibilityButton ? 23 : 0), 3,
                                            20, 20);
                if (Control.VerticalScroll.Visible)
                    btnBounds.Offset(-SystemInformation.VerticalScrollBarWidth, 0);

                return btnBounds;
            }
        }

        /// <summary>
        /// The toggle button always takes the rightmost slot, X = Width-23 (477 for a 500-pixel
        /// control), and the explicit routing button sits just left of it.
        /// </summary>
        internal Rectangle ToggleNamespaceVisibilityButtonBounds
        {
            get
            {
                Rectangle btnBounds = new Rectangle(Control.Width - 23, 3,
                                            20, 20);
                if (Control.VerticalScroll.Visible)
                    btnBounds.Offset(-SystemInformation.VerticalScrollBarWidth, 0);

                return btnBounds;
            }
        }
	} // class GfxEdAdapter
	#endregion GfxEdAdapter 
}
