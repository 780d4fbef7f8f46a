/*
 * Prints a CFC diagram across several sheets and supplies the parts its subclasses share. The
 * constructor clones the host's routing implementation object through ICloneable, gives the clone
 * to the adapter and reloads it, so routing paths cleared during printing belong to the clone.
 * Each public PrintPage call recomputes the page counts, hands off to the subclass's PrintPage and
 * counts the call. It disposes the control once the subclass reports no more sheets. Subclasses
 * call RefreshPageCount and then loop over AdjustToPageHorizontally and AdjustToPageVertically to
 * push elements off page boundaries; both rely on align counters that reset only when the control
 * is disposed.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Printing;

namespace PELTELOR.ElreVia.CFCEditor
{
    internal abstract class AbstractCFCPrintPainter : IPrintPainterEx
    {
        /// <summary>
        /// Counts completed public PrintPage calls and is incremented after the subclass has run,
        /// so a subclass sees 0 on the first call and 1 on the second.
        /// </summary>
        private int _nPage = 0;
        /// <summary>
        /// Created on the first PrintPage call over _control and reused for every later sheet.
        /// </summary>
        private CFCGfxEdPrint _print;
        protected GfxEdAdapter _adapter;
        protected GfxEdControl _control;
        /// <summary>
        /// GetPageCount writes these; HorizontalPages and VerticalPages report them plus one.
        /// </summary>
        private int _nHorzPages = 0;
        private int _nVertPages = 0;
        private float _nScale;
        /// <summary>
        /// The clone that the adapter prints; both alignment passes read its Items, and the
        /// subclasses clear its routing paths.
        /// </summary>
        protected ICFCRoutingImplementationObject _impl;
        /// <summary>
        /// Count the alignment passes made so far. Each count is compared with the page count to
        /// decide when a loop may stop.
        /// </summary>
        private int _nHorzAlign = 0;
        private int _nVertAlign = 0;

        protected abstract bool PrintPage(IPrintContext ctx, CFCGfxEdPrint print, out int nConsumedHeight);

        public AbstractCFCPrintPainter(GfxEdAdapter adapter, float scale)
        {
            if (adapter == null)
                throw new ArgumentNullException("adapter");
            _adapter = adapter;
            _control = _adapter.Control;
            _adapter.RefillConnectionColorTable(null, true);
            _nScale = scale;
            _impl = (ICFCRoutingImplementationObject) ((ICloneable)adapter.Host.RoutingImplementationObject).Clone();
            _adapter.PrintImplementationObject = _impl;
            // Reload comes after PrintImplementationObject is assigned, so the adapter's cells are
            // built from the clone.
            _adapter.Reload();
        }

        public bool PrintPage(IPrintContext ctx, out int nConsumedHeight)
        {
            if (_print == null)
                _print = new CFCGfxEdPrint(_control);
            // Counts are recomputed from the raw context rectangles on every call, which
            // overwrites any scaled counts a subclass set through RefreshPageCount on an earlier
            // call.
            _print.GetPageCount(ctx.ThisPageRect, ctx.FullPageRect, out _nHorzPages, out _nVertPages);

            bool bResult = PrintPage(ctx, _print, out nConsumedHeight);
            _nPage++;
            // A false result means the last sheet is done: the control is disposed and the align
            // counters are reset, while _print is kept and _control stays null.
            if (bResult == false && _control != null)
            {
                _control.Dispose();
                _control = null;
                _nVertAlign = 0;
                _nHorzAlign = 0;
            }
            return bResult;
        }

        public int Page
        {
            get { return _nPage; }
        }

        public float Scale
        {
            get { return _nScale; }
        }

        /// <summary>
        /// Converts a printed size back to canvas size by dividing by the scale and truncating;
        /// only Width and Height change. For example, 800x600 gives 400x300 at scale 2.0 and
        /// 1600x1200 at scale 0.5.
        /// </summary>
        protected Rectangle ApplyScaling(Rectangle rectOriginal, float scaleFactor)
        {
            Rectangle rect = rectOriginal;
            if (scaleFactor != 1.0f)
            {
                rect.Width = (int)(rect.Width / scaleFactor);
                rect.Height = (int)(rect.Height / scaleFactor);
            }
            return rect;
        }
        /// <summary>
        /// Divides both coordinates the same way, so (250, 75) at scale 2.0 becomes (125, 37).
        /// </summary>
        protected Point ApplyScaling(Point pointOriginal, float scaleFactor)
        {
            Point point = pointOriginal;
            if (scaleFactor != 1.0f)
            {
                point.X = (int)(point.X / scaleFactor);
                point.Y = (int)(point.Y / scaleFactor);
            }
            return point;
        }

        /// <summary>
        /// A written count of 0 means a single column of sheets.
        /// </summary>
        public int HorizontalPages
        {
            get { return _nHorzPages + 1; }
        }

        public int VerticalPages
        {
            get { return _nVertPages + 1; }
        }

        /// <summary>
        /// Pushes right every element that crosses the line x = nPos, plus every element to its
        /// right. It returns true only once it has been called at least HorizontalPages times and
        /// the current call moved nothing; alreadyMoved keeps an element from being chosen again at
        /// a later boundary.
        /// </summary>
        protected bool AdjustToPageHorizontally(int nPos, LDictionary<long, Object> alreadyMoved)
        {
            ICFCItemList items = ((ICFCImplementationObject)_impl).Items;

            int nMoveOffset = 0;
            int nLeft = Int32.MaxValue;
            bool bValid = false;

            _nHorzAlign++;

            int nGridSize = _adapter.GridSize;
            foreach (ICFCItem item in items)
            {
                if (alreadyMoved.ContainsKey(item.Id))
                    continue;

                GfxCell cell = _adapter.GetCellForItem(item.Id);
                if (cell == null || item is ICFCElement == false)
                    continue;

                // Keeps only cells with Left - grid < nPos < Right + grid. With grid 10 and nPos
                // 800, a cell spanning 790..850 is kept, while one starting at 810 is skipped
                // because 800 >= 800.
                if (cell.Bounds.Left - nGridSize >= nPos || cell.Bounds.Right + nGridSize <= nPos)
                    continue;

                // Comment cells wider than a third of nPos stay in place even if they cross the
                // line.
                if (cell is CFCCommentElementCell && cell.Bounds.Width > nPos / 3)
                    continue;

                // Takes the largest shift needed to leave a grid gap after nPos, and the leftmost
                // crossing edge minus one grid as the start of the moved region.
                int nNewMoveOffset = Math.Max(nMoveOffset, nPos - cell.Bounds.Left + nGridSize);
                int nNewLeft = Math.Min(nLeft, cell.Bounds.Left - nGridSize);

                nMoveOffset = nNewMoveOffset;
                nLeft = nNewLeft;
                bValid = true;
                alreadyMoved[item.Id] = null;
            }

            if (bValid)
            {
                // The shift becomes whole grid units, and every element cell at or right of nLeft,
                // including earlier-moved ones, moves by that plus 2 units. With grid 10, nPos 800
                // and Left 790, the offset of 20 gives 2 + 2 = 4 units, so column 79 becomes 83,
                // which is Left 830.
                nMoveOffset /= _adapter.GridSize;
                foreach (ICFCItem item in items)
                {
                    GfxCell cell = _adapter.GetCellForItem(item.Id);
                    if (cell == null || item is ICFCElement == false)
                        continue;
                    if (cell.Bounds.Left < nLeft)
                        continue;
                    cell.Bounds = _adapter.GridToPixel(new Rectangle(cell.Bounds.Left / _adapter.GridSize + nMoveOffset + 2, cell.Bounds.Top / _adapter.GridSize, cell.Bounds.Width / _adapter.GridSize, cell.Bounds.Height / _adapter.GridSize));                    
                }                
            }

            // Callers loop until this is true, so any call that moved a cell keeps the loop going.
            return _nHorzAlign >= HorizontalPages && bValid == false;
        }

        /// <summary>
        /// Works like the horizontal pass, except that the crossing test has no grid margin,
        /// comment cells are not exempt and the offset is nPos - Top. With grid 10, nPos 900 and a
        /// cell at 880..960, the cell moves 2 + 2 rows, to Top 920.
        /// </summary>
        protected bool AdjustToPageVertically(int nPos, LDictionary<long, object> alreadyMoved)
        {
            ICFCItemList items = ((ICFCImplementationObject) _impl).Items;

            int nMoveOffset = 0;
            int nTop = Int32.MaxValue;
            bool bValid = false;

            _nVertAlign++;
            foreach (ICFCItem item in items)
            {
                if (alreadyMoved.ContainsKey(item.Id))
                    continue;

                GfxCell cell = _adapter.GetCellForItem(item.Id);
                if (cell == null || item is ICFCElement == false)
                    continue;

                if (cell.Bounds.Top >= nPos || cell.Bounds.Bottom <= nPos)
                    continue;

                int nNewMoveOffset = Math.Max(nMoveOffset, nPos - cell.Bounds.Top);
                int nNewLeft = Math.Min(nTop, cell.Bounds.Top);                

                nMoveOffset = nNewMoveOffset;
                nTop = nNewLeft;
                bValid = true;
                alreadyMoved[item.Id] = null;
            }

            if (bValid)
            {
                nMoveOffset /= _adapter.GridSize;
                foreach (ICFCItem item in items)
                {
                    GfxCell cell = _adapter.GetCellForItem(item.Id);
                    if (cell == null || item is ICFCElement == false)
                        continue;
                    if (cell.Bounds.Top < nTop)
                        continue;
                    cell.Bounds = _adapter.GridToPixel(new Rectangle(cell.Bounds.Left / _adapter.GridSize, cell.Bounds.Top / _adapter.GridSize + nMoveOffset + 2, cell.Bounds.Width / _adapter.GridSize, cell.Bounds.Height / _adapter.GridSize));
                }
            }

            return _nVertAlign >= VerticalPages && bValid == false;
        }

        /// <summary>
        /// Lets a subclass recount with scaled rectangles; it does nothing before the first
        /// PrintPage call creates _print.
        /// </summary>
        protected void RefreshPageCount(Rectangle firstPageRect, Rectangle subsequentPageRect)
        {
            if (_print != null)
                _print.GetPageCount(firstPageRect, subsequentPageRect, out _nHorzPages, out _nVertPages);
        }
    }

}
