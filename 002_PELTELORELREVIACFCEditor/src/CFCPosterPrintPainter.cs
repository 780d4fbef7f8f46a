/*
 * Prints a CFC diagram as a poster. On the call where Page is 1 it scales the page rectangles back
 * to canvas size, pushes elements off each sheet boundary, clears all routing paths, revalidates
 * the adapter and applies the zoom. Every full-height call prints into the full page rectangle.
 */
using System.Drawing;
using System.Drawing.Printing;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Printing;

namespace PELTELOR.ElreVia.CFCEditor
{
    internal class CFCPosterPrintPainter : AbstractCFCPrintPainter
    {

        public CFCPosterPrintPainter(GfxEdAdapter adapter, float scale)
            : base(adapter, scale)
        {
        }
        protected override bool PrintPage(IPrintContext ctx, CFCGfxEdPrint print, out int nConsumedHeight)
        {
            // A sheet shorter than a full page is consumed whole and left blank, and this call
            // still counts toward Page.
            if (ctx.ThisPageRect.Height < ctx.FullPageRect.Height)
            {
                nConsumedHeight = ctx.ThisPageRect.Height;
                return true;
            }
            if (Page == 1)
            {
                Rectangle fullRect = ApplyScaling(ctx.FullPageRect, Scale);
                Rectangle thisRect = ApplyScaling(ctx.ThisPageRect, Scale);
                RefreshPageCount(thisRect, fullRect);

                LDictionary<long, object> alreadyMovedVertically = new LDictionary<long, object>();
                LDictionary<long, object> alreadyMovedHorizontally = new LDictionary<long, object>();
                // Vertical boundaries are tested at x = W, 2W, 3W, and so on for scaled full width
                // W until the pass reports done. Horizontal boundaries start at the first sheet's
                // height and step by the full height.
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
                    _control.ZoomFactor = Scale;
            }
            return print.PrintPage(ctx.Graphics, ctx.FullPageRect, Scale, out nConsumedHeight);
        }
    }
}
