/*
 * Prints a CFC diagram across sheets into each sheet's own page rectangle and labels every place
 * where a connection line crosses a sheet edge. On the call where Page is 1 it aligns elements
 * away from the boundaries, clears the routing paths, revalidates and zooms. DrawConnectionMarks
 * then scans the adapter's routing table along each sheet's right edge and top edge and collects
 * ConnectionLineMark entries. It adds a pair of numbered label cells on either side of each
 * crossing to the control, and crossings with the same connection key share one number.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Printing;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CFCEditor
{
    internal class CFCPrintPainter : AbstractCFCPrintPainter
    {
        /// <summary>
        /// Describes one crossing of a sheet edge: the pixel point, the label number, the
        /// connection key, the sheet indices, and Horizontal for a right-edge crossing or Vertical
        /// for a top-edge crossing.
        /// </summary>
        private class ConnectionLineMark
        {
            private Point _pt;
            private int _mark;
            private long _connectionId;
            /// <summary>
            /// For right-edge marks this is 1-based, so HorizontalPage times the sheet width gives
            /// the x of the crossed edge.
            /// </summary>
            private int _nHorizontalPage;
            private int _nVerticalPage;
            private Orientation _orientation;

            public ConnectionLineMark(Point point, int mark, long id, int nHorizontalPage, int nVerticalPage, Orientation orientation)
            {
                _pt = point;
                _mark = mark;
                _connectionId = id;
                _nHorizontalPage = nHorizontalPage;
                _nVerticalPage = nVerticalPage;
                _orientation = orientation;
            }

            public Point Point
            {
                get { return _pt; }
            }

            public int Mark
            {
                get { return _mark; }
                set { _mark = value; }
            }
            
            public int HorizontalPage
            {
                get { return _nHorizontalPage; }
                set { _nHorizontalPage = value; }
            }
            
            public int VerticalPage
            {
                get { return _nVerticalPage; }
                set { _nVerticalPage = value; }
            }
            
            public long ConnectionId
            {
                get { return _connectionId; }
            }

            public Orientation Orientation
            {
                get { return _orientation; }
            }
        }

        /// <summary>
        /// Next unused label number; a number is consumed only when no earlier mark has the same
        /// connection key.
        /// </summary>
        private int _nReference = 1;
        private LList<ConnectionLineMark> _referencePoints = new LList<ConnectionLineMark>();
        public CFCPrintPainter(GfxEdAdapter adapter, float scale)
            : base(adapter, scale)
        {
        }
        protected override bool PrintPage(IPrintContext ctx, CFCGfxEdPrint print, out int nConsumedHeight)
        {
            // A shortened sheet is consumed whole and left blank, as in the poster painter.
            if (ctx.ThisPageRect.Height < ctx.FullPageRect.Height)
            {
                nConsumedHeight = ctx.ThisPageRect.Height;
                return true;
            }
            // Page counts earlier calls, so this block runs once, on the second call; when the
            // first sheet was shortened and skipped, that is the first full-height sheet.
            if (Page == 1)
            {
                Rectangle fullRect = ApplyScaling(ctx.FullPageRect, Scale);
                Rectangle thisRect = ApplyScaling(ctx.ThisPageRect, Scale);
                RefreshPageCount(thisRect, fullRect);

                LDictionary<long, object> alreadyMovedVertically = new LDictionary<long, object>();
                LDictionary<long, object> alreadyMovedHorizontally = new LDictionary<long, object>();
                int vertOffset = fullRect.Width;
                while (AdjustToPageHorizontally(vertOffset, alreadyMovedHorizontally) == false)
                    vertOffset += fullRect.Width;

                int horzOffset = thisRect.Height;
                while (AdjustToPageVertically(horzOffset, alreadyMovedVertically) == false)
                    horzOffset += fullRect.Height;

                //throw away all routing points
                _impl.RoutingPaths.ClearControlpoints();
                _impl.RoutingPaths.Clear();
                _adapter.Validate();

                if (Scale != 1.0f)
                    _control.ZoomFactor  = Scale;

                // Labels are added as control cells once, after the layout, routing and zoom are
                // settled.
                DrawConnectionMarks(ctx);
            }
            
            // Unlike the poster painter, this prints into ThisPageRect.
            return print.PrintPage(ctx.Graphics, ctx.ThisPageRect, Scale, out nConsumedHeight);
        }

        private void DrawConnectionMarks(IPrintContext ctx)
        {
            int gridSize = _adapter.GridSize;
            // The scan works in canvas units: the first sheet uses the shorter ThisPageRect height
            // and later sheets use the full height.
            Rectangle unscaledFullRect = ApplyScaling(ctx.FullPageRect, Scale);
            Rectangle unscaledThisRect = ApplyScaling(ctx.ThisPageRect, Scale);

            for (int nVertPage = 0; nVertPage < VerticalPages; nVertPage++)
            {
                int yOff;
                // Top of vertical sheet n in pixels is 0, then the first sheet's height, then that
                // plus (n-1) full heights. With a first sheet of 900 and full sheets of 1000,
                // sheet 2 starts at 1900.
                if (nVertPage == 0)
                    yOff = 0;
                else if (nVertPage == 1)
                    yOff = unscaledThisRect.Height;
                else
                    yOff = unscaledThisRect.Height + (nVertPage - 1) * unscaledFullRect.Height;

                // Grid rectangle of the first column on this row of sheets. After each column it
                // restarts at its own Right, with a width one grid unit more than the sheet width
                // in grid units.
                Rectangle unscaledThisRectGrid = _adapter.PixelToGrid(new Rectangle(0, yOff, unscaledThisRect.Width, unscaledThisRect.Height));
                for (int nHorzPage = 0; nHorzPage < this.HorizontalPages; nHorzPage++)
                {
                    // The rows and columns scanned are the sheet index times the grid rectangle's
                    // size; yOff is not used here.
                    int nYStart = nVertPage > 0 ? nVertPage * unscaledThisRectGrid.Height : 0;
                    int nXStart = nHorzPage > 0 ? nHorzPage * unscaledThisRectGrid.Width : 0;

                    // Walks each grid row along the sheet's right-edge column. If no connection
                    // runs through that cell, the column just left of the edge is tried.
                    for (int i = nYStart; i < unscaledThisRectGrid.Height + nVertPage * unscaledThisRectGrid.Height; i++)
                    {
                        Point ptRight = new Point(unscaledThisRectGrid.Right, i);
                        Point ptPixel = _adapter.GridToPixel(ptRight);
                        var connIds = _adapter.RoutingTable.GetConnectionIds(ptRight.X, ptRight.Y);
                        if (connIds.Count() == 0)
                            connIds = _adapter.RoutingTable.GetConnectionIds(ptRight.X - 1, ptRight.Y);
                        
                        if (connIds.Count() > 0)
                        {
                            // The key is the sum of all connection ids in the cell, so ids 4 and 7
                            // give 11. The mark reuses the number of an earlier mark with that
                            // key; otherwise it takes _nReference and advances it.
                            ConnectionLineMark connectionInfo = 
                                new ConnectionLineMark(ptPixel, _nReference, connIds.Sum(p => p), nHorzPage + 1, nVertPage, Orientation.Horizontal);
                            ConnectionLineMark found = _referencePoints.FirstOrDefault(p => p.ConnectionId == connectionInfo.ConnectionId);
                            if (found != null)
                                connectionInfo.Mark = found.Mark;
                            else
                                _nReference++;   
                            // A line running along several rows of the same edge gives one mark,
                            // because the X, key and both sheet indices must differ from an
                            // existing mark.
                            if (!_referencePoints.Any(p => p.Point.X == connectionInfo.Point.X && p.ConnectionId == connectionInfo.ConnectionId && p.HorizontalPage == connectionInfo.HorizontalPage && p.VerticalPage == connectionInfo.VerticalPage))
                                _referencePoints.Add(connectionInfo);
                        }
                    }

                    // Top-edge crossings are collected from the second row of sheets on, since the
                    // first row has no edge above it.
                    if (nVertPage > 0)
                    {
                        // Scans each grid column along the rectangle's top row, with no fallback
                        // cell, and removes duplicates by Y instead of X.
                        for (int i = nXStart; i < unscaledThisRectGrid.Width + nHorzPage * unscaledThisRectGrid.Width; i++)
                        {
                            Point ptBottom = new Point(i, unscaledThisRectGrid.Top);
                            Point ptPixel = _adapter.GridToPixel(ptBottom);
                            var connIds = _adapter.RoutingTable.GetConnectionIds(ptBottom.X, ptBottom.Y);
                            
                            if (connIds.Count() > 0 )
                            {
                                ConnectionLineMark connectionInfo =
                                    new ConnectionLineMark(ptPixel, _nReference, connIds.Sum(p => p), nHorzPage + 1, nVertPage, Orientation.Vertical);
                                ConnectionLineMark found = _referencePoints.FirstOrDefault(p => p.ConnectionId == connectionInfo.ConnectionId);
                                if (found != null)
                                    connectionInfo.Mark = found.Mark;
                                else
                                    _nReference++;
                                if (!_referencePoints.Any(p => p.Point.Y == connectionInfo.Point.Y && p.ConnectionId == connectionInfo.ConnectionId && p.HorizontalPage == connectionInfo.HorizontalPage && p.VerticalPage == connectionInfo.VerticalPage))
                                    _referencePoints.Add(connectionInfo);
                            }
                        }
                    }
                    // go to next horizontal page
                    unscaledThisRectGrid = new Rectangle(unscaledThisRectGrid.Right, unscaledThisRectGrid.Top, unscaledThisRect.Width / gridSize + 1, unscaledThisRect.Height / gridSize);
                }                
            }           
            // Each mark becomes two label cells with the same number, one on each side of the
            // edge.
            foreach(ConnectionLineMark mark in _referencePoints)
            {
                if (mark.Orientation == Orientation.Horizontal)
                {
                    var ptm = mark.Point;
                    ptm.Offset(new Point(0, -gridSize / 2));

                    CFCPrintConnectionMarkCell cell = new CFCPrintConnectionMarkCell();
                    cell.Text = mark.Mark.ToString();
                    cell.Size = cell.GetPreferredSize(ctx.Graphics);
                    // Labels sit half a grid above the crossing: one ends 8 pixels left of the
                    // edge and the other starts 8 pixels right of it. With sheet width 800,
                    // HorizontalPage 1 and a label width of 20, the labels start at x = 772 and x
                    // = 808.
                    cell.Location = new System.Drawing.Point(mark.HorizontalPage * unscaledThisRect.Width - cell.Size.Width - 8, ptm.Y);
                    _control.Cells.Add(cell);

                    ptm = mark.Point;
                    ptm.Offset(new Point(0, -gridSize / 2));

                    CFCPrintConnectionMarkCell cell2 = new CFCPrintConnectionMarkCell();
                    cell2.Text = mark.Mark.ToString();
                    cell2.Size = cell2.GetPreferredSize(ctx.Graphics);
                    cell2.Location = new System.Drawing.Point(mark.HorizontalPage * unscaledThisRect.Width + 8, ptm.Y);
                    _control.Cells.Add(cell2);
                }
                else
                {
                    var ptm = mark.Point;
                    int yOff;
                    // Vertical marks always have VerticalPage of at least 1, so y snaps to that
                    // sheet's top edge with the same offsets used in the scan, then shifts half a
                    // grid left and a third of a grid up.
                    if (mark.VerticalPage == 1)
                        yOff = unscaledThisRect.Height;
                    else
                        yOff = unscaledThisRect.Height + (mark.VerticalPage - 1) * unscaledFullRect.Height;

                    ptm.Y = yOff;
                    ptm.Offset(new Point(-gridSize / 2, -gridSize / 3));

                    CFCPrintConnectionMarkCell cell = new CFCPrintConnectionMarkCell();
                    cell.Text = mark.Mark.ToString();
                    cell.Size = cell.GetPreferredSize(ctx.Graphics);
                    // One label ends just above the edge line, and the second starts half its own
                    // height below that point.
                    cell.Location = new System.Drawing.Point(ptm.X, ptm.Y - cell.Size.Height);
                    _control.Cells.Add(cell);

                    CFCPrintConnectionMarkCell cell2 = new CFCPrintConnectionMarkCell();
                    cell2.Text = mark.Mark.ToString();
                    cell2.Size = cell2.GetPreferredSize(ctx.Graphics);
                    cell2.Location = new System.Drawing.Point(ptm.X, ptm.Y + cell2.Bounds.Height / 2);
                    _control.Cells.Add(cell2);
                }
            }
            _control.Refresh();
        }
    }
}
