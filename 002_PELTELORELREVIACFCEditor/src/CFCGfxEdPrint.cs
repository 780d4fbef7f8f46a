using System;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.CFCObject;

using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using System.Diagnostics;

namespace PELTELOR.ElreVia.CFCEditor
{
    /// <summary>
    /// Provides the print data of a _GfxEd for usage with the standart .NET print dialog
    /// </summary>
    public class CFCGfxEdPrint
    {
        GfxEdControl _control;
        Rectangle _walkingRect = Rectangle.Empty; //Current print area
        Rectangle _bounds = Rectangle.Empty; //Pixel area that contains everything in the editor
        int _nColumnPages = -1;
        
        /// <summary>
        /// Constructor, setting the GfxEdControl the CFCGfxEdPrint operates on
        /// </summary>
        /// <param name="control"></param>
        public CFCGfxEdPrint(GfxEdControl control)
        {
            if (control == null)
                throw new ArgumentNullException("control");
            _control = control;
        }

        /// <summary>
        /// Determines the number of pages in with and height needed to print the whole printdocument
        /// </summary>
        /// <param name="firstPageRect"></param>
        /// <param name="subsequentPageRect"></param>
        /// <param name="nHorzPages"></param>
        /// <param name="nVertPages"></param>
        public void GetPageCount(Rectangle firstPageRect, Rectangle subsequentPageRect, out int nHorzPages, out int nVertPages)
        {
            Point ptLeftTop = new Point(int.MaxValue, int.MaxValue);
            Point ptRightBottom = new Point(int.MinValue, int.MinValue);
            CalculateBounds(_control.Cells, ref ptLeftTop, ref ptRightBottom);

            // Width and height in pages; the first page may differ from the rest. Height 2500,
            // first page 1000 and others 800 give (2500-1000)/800+2 = 3 pages.
            nHorzPages = ((ptRightBottom.X - ptLeftTop.X) / firstPageRect.Width) + 1;
            nVertPages = (ptRightBottom.Y - ptLeftTop.Y <= firstPageRect.Height) ? 1
                : ((ptRightBottom.Y - ptLeftTop.Y - firstPageRect.Height) / subsequentPageRect.Height) + 2;
        }

        /// <summary>
        /// Prints a page. Is used when printing using the .NET PrintDocument's PrintPage event
        /// </summary>
        /// <param name="g"></param>
        /// <param name="pageRect"></param>
        /// <param name="consumedHeight"></param>
        /// <returns>true if there are more pages, false if all pages have been printed</returns>
        public bool PrintPage(Graphics g, Rectangle pageRect, out int consumedHeight)
        {
            return PrintPage(g, pageRect, 1.0f, out consumedHeight);
        }

        /// <summary>
        /// Prints a page. Is used when printing using the .NET PrintDocument's PrintPage event
        /// </summary>
        /// <param name="g"></param>
        /// <param name="pageRect"></param>
        /// <param name="scaleFactor"></param>
        /// <param name="nConsumedHeight"></param>
        /// <returns>true if there are more pages, false if all pages have been printed</returns>
        public bool PrintPage(Graphics g, Rectangle pageRect, float scaleFactor, out int nConsumedHeight)
        {
            // Bounds are measured once, on the first page, at that call's scale; later scale
            // factors are not applied to them.
            if (_bounds == Rectangle.Empty)
                InitializeMembers(pageRect.Width, scaleFactor);

            if (_walkingRect == Rectangle.Empty)
            {//new page
                _walkingRect = new Rectangle(0, 0, 
                    pageRect.Width, pageRect.Height);
            }
            else //subsequent page
            {
                // Height -1 marks the first page of a new row whose true height was unknown when
                // it was set.
                if (_walkingRect.Height < 0)
                    _walkingRect.Height = pageRect.Height; //special case: last line
            }

            // Shift the drawing so the current window's top-left lands on the page's top-left,
            // clip to it, then scale.
            g.TranslateTransform(pageRect.X - _walkingRect.X, pageRect.Y - _walkingRect.Y);
            g.SetClip(_walkingRect);
            g.ScaleTransform(scaleFactor, scaleFactor);
            PaintEventArgs pe = new PaintEventArgs(g, _walkingRect);
            _control.Print(pe);

            //Move Right
            _walkingRect = new Rectangle(_walkingRect.Right, _walkingRect.Top,
                pageRect.Width, _walkingRect.Height);

            // Keep moving right while the next window still overlaps the chart.
            if (_bounds.IntersectsWith(_walkingRect))
            {//next page
                nConsumedHeight = pageRect.Height;
                return true;
            }
            else
            {//move back to left, down
                // A 200-pixel probe at the next row tests whether anything lies below before
                // starting another row.
                _walkingRect = new Rectangle(0, _walkingRect.Bottom,
                    pageRect.Width, 200);
                if (_bounds.IntersectsWith(_walkingRect))
                {
                    _walkingRect.Height = -1; //special case: last line
                    nConsumedHeight = pageRect.Height;
                    return true;
                }
            }
            //we're done
            nConsumedHeight = pageRect.Height;
            return false;
        }

        private void InitializeMembers(int nPageWidth, float scale)
        {
            //Calculate Pixels needed
            Point ptLeftTop = new Point(int.MaxValue, int.MaxValue);
            Point ptRightBottom = new Point(int.MinValue, int.MinValue);
            CalculateBounds(_control.Cells, ref ptLeftTop, ref ptRightBottom);

            _bounds = new Rectangle(ptLeftTop.X, ptLeftTop.Y,
                ptRightBottom.X - ptLeftTop.X, ptRightBottom.Y - ptLeftTop.Y);

            _bounds.Width = (int)(_bounds.Width * scale);
            _bounds.Height = (int)(_bounds.Height * scale);

            // Column count uses integer division plus one: width 1500 at page width 1000 gives 2
            // columns.
            _nColumnPages = _bounds.Width / nPageWidth + 1;
        }

        /// <summary>
        /// Union of the absolute bounds of visible cells, walking child cells recursively; children
        /// of hidden cells are skipped, and with no visible cells the points keep their
        /// int.MaxValue/MinValue seeds.
        /// </summary>
        private static void CalculateBounds(GfxCellCollection cells, ref Point ptLeftTop, ref Point ptRightBottom)
        {
            Debug.Assert(cells != null);
            foreach (GfxCell cell in cells)
            {
                if (cell.Visible)
                {
                    Rectangle cellBounds = cell.AbsoluteBounds;
                    ptLeftTop.X = Math.Min(ptLeftTop.X, cellBounds.Left);
                    ptLeftTop.Y = Math.Min(ptLeftTop.Y, cellBounds.Top);
                    ptRightBottom.X = Math.Max(ptRightBottom.X, cellBounds.Right);
                    ptRightBottom.Y = Math.Max(ptRightBottom.Y, cellBounds.Bottom);
                    CalculateBounds(cell.Cells, ref ptLeftTop, ref ptRightBottom);
                }
            }
        }
    }
}
