/*
 * Base for the canvas cells that draw one CFC element box and link it to the element model by its
 * item id. Paint overrides in derived cells call the protected Draw helpers in turn: first the
 * border, which marks elements outside their page area and shows diff state, then bookmark,
 * breakpoint, current-statement arrow, execution-order badges and message indications. Each helper
 * looks the element up again through Adapter.Host, so the cell keeps no copy of the model beyond
 * its diff flags. The explicit interface members forward either to abstract methods that derived
 * cells implement or to the model element.
 */
using System.Linq;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Breakpoints;
using PELTELOR.ElreVia.Bookmarks;

namespace PELTELOR.ElreVia.CFCEditor
{
    internal abstract class CFCBasicElementCell : CFCCell, ICFCBasicElementCell
    {
        /// <summary>
        /// Set once by the constructor; when true, DisplayRectangle grows so that the
        /// execution-order badge drawn above the top-right corner has room.
        /// </summary>
        bool _bHasExecutionOrder = false;

        /// <summary>
        /// Shared by every instance; the static constructor sets it to centre text both ways, and
        /// the order badges use it to draw their numbers.
        /// </summary>
        static readonly StringFormat s_stringFormat;

        /// <summary>
        /// Static pens and brushes shared by all cells and reused on each paint, unlike the
        /// per-call brushes that the Draw helpers wrap in using blocks.
        /// </summary>
        static readonly Pen EXECUTIONORDER_FOREGROUND_PEN = new Pen(Color.DarkGreen);
        static readonly Brush EXECUTIONORDER_FOREGROUND_BRUSH = new SolidBrush(Color.DarkGreen);
        static readonly Brush EXECUTIONORDER_BACKGROUND_BRUSH = new SolidBrush(Color.FromArgb(234, 247, 226));

        static readonly Brush DATAFLOW_FOREGROUND_BRUSH = new SolidBrush(Color.FromArgb(0, 204, 204));
        static readonly Pen DATAFLOW_FOREGROUND_PEN = new Pen(Color.FromArgb(0, 204, 204));
        static readonly Brush DATAFLOW_BACKGROUND_BRUSH = new SolidBrush(Color.White);

        /// <summary>
        /// Loaded once in the static constructor from an embedded resource and drawn by
        /// DrawBookmarkIfSet.
        /// </summary>
        static Icon s_bookmarkIcon;

        /// <summary>
        /// When true and the cell is not selected, DrawBorder adds a thick outline in the selection
        /// colours to mark group membership.
        /// </summary>
        public bool GroupEnabled { get; set; }

        /// <summary>
        /// Diff-state flags set through the public properties below. DrawBorder reads the first
        /// four to choose border colour and thickness; DeletedAfter and DeletedBefore are only
        /// stored here.
        /// </summary>
        protected bool _bAdded = false;
        protected bool _bDeleted = false;
        protected bool _bChanged = false;
        protected bool _bAccepted = false;
        protected bool _bDeletedAfter = false;
        protected bool _bDeletedBefore = false;

        static CFCBasicElementCell()
        {
            s_stringFormat = new StringFormat(StringFormat.GenericDefault);
            s_stringFormat.Alignment = StringAlignment.Center;
            s_stringFormat.LineAlignment = StringAlignment.Center;

            s_bookmarkIcon = APEnvironment.Engine.ResourceManager.GetIcon(typeof(CFCBasicElementCell), "PELTELOR.ElreVia.CFCEditor.Resources.BookmarkSmall.ico");
        }

        public CFCBasicElementCell(GfxEdAdapter adapter, long nItemId, bool bHasExecutionOrder)
            : base(adapter, nItemId)
        {
            _bHasExecutionOrder = bHasExecutionOrder;
        }

        /// <summary>
        /// Grid-based example: with GridSize 10 and Size 40x20 an ordered cell returns (-10, 0, 50,
        /// 30), so the left edge moves out one grid while the right edge stays where it was, and
        /// one grid is added at the bottom.
        /// </summary>
        public override Rectangle DisplayRectangle
        {
            get
            {
                Rectangle result = new Rectangle(Point.Empty, Size);

                if (_bHasExecutionOrder)   // extend by order
                {
                    result.X -= Adapter.GridSize;
                    result.Width += Adapter.GridSize;
                    result.Height += Adapter.GridSize;
                }

                return result;
            }
        }

        /// <summary>
        /// Returns the current size, so layout never asks the cell to grow or shrink; this agrees
        /// with UserCanResize being false.
        /// </summary>
        public override Size PreferredSize
        {
            get { return Size; }
        }

        public override bool UserCanMove
        {
            get { return true; }
        }

        public override bool UserCanResize
        {
            get { return false; }
        }

        public override bool UserCanSelect
        {
            get { return true; }
        }



        /// <summary>
        /// Explicit interface members that cast their interface arguments to the concrete cell
        /// types and pass them on to the abstract overloads. A cast that does not match passes null
        /// on.
        /// </summary>
        ICFCTextCell ICFCBasicElementCell.GetTextCellForPinCell(ICFCPinCell pinCell)
        {
            return GetTextCellForPinCell(pinCell as CFCPinCell);
        }

        IGfxCell ICFCBasicElementCell.GetNeighborCellOfTextCell(ICFCTextCell textCell, GfxDirection direction)
        {
            return GetNeighborCellOfTextCell(textCell as CFCTextCell, direction) as IGfxCell;
        }

        public abstract CFCTextCell GetTextCellForPinCell(CFCPinCell pinCell);

        public abstract GfxCell GetNeighborCellOfTextCell(CFCTextCell textCell, GfxDirection direction);

        ICFCTextCell ICFCBasicElementCell.NameTextCell
        {
            get { return GetNameTextCell(); }
        }

        internal abstract CFCTextCell GetNameTextCell();

        /// <summary>
        /// The address check runs only when the item resolves to an ICFCElement2 with an owning
        /// page; otherwise the cell is never marked as misplaced.
        /// </summary>
        protected void DrawBorder(Graphics g, Rectangle rect)
        {
            Debug.Assert(g != null);
            bool addressError = false;

            ICFCElement2 elem = Adapter.Host.ImplementationObject.Find(ItemId) as ICFCElement2;
            if (elem != null)
            {
                ICFCPage page = elem.OwningPage;
                if (page != null)
                {
                    //creat drawing page
                    int width = page.Bounds.Width;
                    // Page width, height and margin are stored in grid units, and a value of zero
                    // or less falls back to the option defaults before the three are scaled to
                    // pixels.
                    if (width <= 0) width = OptionsHelper.DefaultPageWidth;
                    int height = page.Bounds.Height;
                    if (height <= 0) height = OptionsHelper.DefaultPageHeight;
                    int marginWidth = page.MarginWidth;
                    if (marginWidth <= 0) marginWidth = OptionsHelper.DefaultMarginWidth;
                    width *= Adapter.GridSize;
                    height *= Adapter.GridSize;
                    marginWidth *= Adapter.GridSize;

                    Rectangle rectPage;
                    // Example with width 100, margin 10 and GridSize 10 (pixels 1000 and 100):
                    // Left gives x 0 to 100, Right x 900 to 1000, Top x 0 to 900, Normal x 100 to
                    // 1000, and Hidden or any other value x 100 to 900, all spanning the full page
                    // height.
                    switch (elem.PageArea)
                    {
                        case PageArea.Left:
                            rectPage = new Rectangle(0, 0, marginWidth, height);
                            break;
                        case PageArea.Right:
                            rectPage = new Rectangle(width - marginWidth, 0, marginWidth, height);
                            break;
                        case PageArea.Top:
                            rectPage = new Rectangle(0, 0, marginWidth + width - 2 * marginWidth, height);
                            break;
                        case PageArea.Normal:
                            rectPage = new Rectangle(marginWidth, 0, width - marginWidth, height);
                            break;
                        case PageArea.Hidden:
                        default:
                            rectPage = new Rectangle(marginWidth, 0, width - 2 * marginWidth, height);
                            break;
                    }

                    // The whole of AbsoluteBounds must lie inside the area; an element that only
                    // partly overlaps it still counts as an address error.
                    if (!rectPage.Contains(AbsoluteBounds))
                    {
                        addressError = true;
                    }
                }
            }

            // calculate colors
            Color clrBackground = (Selected ? SelectedBackColor : BackColor);
            Color clrBackgroundDark = (Selected ? SelectedDarkBackColor : DarkBackColor);

            // Diff colours apply only while the cell is unselected, and the first set flag wins in
            // the order Added, Deleted, Changed, Accepted.
            if (!Selected)
            {
                if (_bAdded)
                {
                    clrBackgroundDark = Color.Green;
                }
                else if (_bDeleted)
                {
                    clrBackgroundDark = Color.Blue;
                }
                else if (_bChanged)
                {
                    clrBackgroundDark = Color.Red;
                }
                else if (_bAccepted)
                {
                    clrBackgroundDark = Color.Gold;
                }
            }

            // In print mode a misplaced element is drawn like a normal one, so the red hatch
            // appears only on screen.
            if (addressError && !Adapter.PrintMode)
            {
                using (Brush brushHatch = new HatchBrush(HatchStyle.BackwardDiagonal, Color.Red, clrBackground))
                using (Pen penHatch = new Pen(Color.Red))
                {
                    g.FillRectangle(brushHatch, rect);
                    g.DrawRectangle(penHatch, rect);
                }
            }
            else
            {
                // A thick 3-pixel border marks selection or any diff state; otherwise the border
                // is 1 pixel.
                float border = (Selected || _bAccepted || _bAdded || _bChanged || _bDeleted ? 3f : 1f);
                using (Brush brushBack = new SolidBrush(clrBackground))
                using (Pen penBorder = new Pen(clrBackgroundDark, border))
                {
                    g.FillRectangle(brushBack, rect);
                    g.DrawRectangle(penBorder, rect);
                }
            }

            // paint group marker
            if (GroupEnabled && !Selected)
            {
                clrBackground = this.SelectedBackColor;
                clrBackgroundDark = this.SelectedDarkBackColor;

                float border = 3f;
                using (Brush brushBack = new SolidBrush(clrBackground))
                using (Pen penBorder = new Pen(clrBackgroundDark, border))
                {
                    g.DrawRectangle(penBorder, rect);
                }
            }
        }

        /// <summary>
        /// Draws the execution-order badge. In legacy mode every element gets its number; otherwise
        /// only elements flagged as feedback start get a badge, and it shows a triangle instead of
        /// a number. bOffset moves the badge down by three quarters of a grid.
        /// </summary>
        protected void DrawExecutionOrder(Graphics g, bool bOffset)
        {
            bool bLegacy = Common.UseLegacyExecutionOrder(Adapter.Host.ProjectHandle, Adapter.Host.ObjectGuid);
            ICFCItem item = this.Adapter.Host.ImplementationObject.Find(ItemId);
            bool bFeedbackStart = item is ICFCElement7 && (item as ICFCElement7).IsFeedbackStart && !bLegacy;
            if (bLegacy || bFeedbackStart)
            {
                Debug.Assert(g != null);

                int nOrder = bFeedbackStart ? (0) : (Adapter.Host.ImplementationObject.GetExecutionOrder(item));

                Rectangle size = AbsoluteBounds;

                // The badge straddles the top-right corner: it starts one grid left of the right
                // edge and half a grid plus one pixel above the top. Numbers over 99 get a badge
                // two grids wide so three digits fit.
                Rectangle rectOrder = new Rectangle(size.Right - Adapter.GridSize, size.Top - Adapter.GridSize / 2 - 1, nOrder > 99 ? (2 * Adapter.GridSize) : (Adapter.GridSize), Adapter.GridSize);

                if (bOffset)
                {
                    int shift = 0;
                    if (nOrder > 99)
                        shift = -Adapter.GridSize;
                    // Example with GridSize 12: the badge moves down by 12 - 3 = 9 pixels, and a
                    // wide badge also moves 12 pixels left so that it keeps ending at the same
                    // right edge.
                    rectOrder.Offset(shift, Adapter.GridSize - (Adapter.GridSize / 4));
                }

                GraphicsHelper.FillRoundRectangle(g, EXECUTIONORDER_BACKGROUND_BRUSH, rectOrder, 3);
                GraphicsHelper.DrawRoundRectangle(g, EXECUTIONORDER_FOREGROUND_PEN, rectOrder, 3);

                if (bFeedbackStart)
                {
                    // Shrinks the badge by 3 pixels on each side and nudges it right by one pixel,
                    // then fills a right-pointing triangle from the left edge to the midpoint of
                    // the right edge.
                    rectOrder.Inflate(-3, -3);
                    rectOrder.Offset(1, 0);
                    g.FillPolygon(EXECUTIONORDER_FOREGROUND_BRUSH,
                        new Point[] {new Point(rectOrder.Left, rectOrder.Top), new Point(rectOrder.Left, rectOrder.Bottom), new Point(rectOrder.Right, rectOrder.Top + rectOrder.Height / 2)});
                }
                else
                {
                    // The number is drawn at four fifths of the cell font size so that it fits
                    // inside the one-grid badge.
                    using (Font fontOwner = new Font(Font.FontFamily, 4f * Font.Size / 5f))
                    {
                        g.DrawString(nOrder.ToString(), fontOwner, EXECUTIONORDER_FOREGROUND_BRUSH, rectOrder, s_stringFormat);
                    }
                }
            }
        }

        /// <summary>
        /// Draws the data-flow order overlay centred on the element. If the implementation object
        /// has no ordered copy yet, this call builds it with OrderByDataFlow, so the first overlay
        /// paint triggers the ordering. No badge is drawn when the implementation object does not
        /// support ordering.
        /// </summary>
        protected virtual void DrawCenterExecutionOrder(Graphics g)
        {
            if (this.Editor != null && this.Editor.ShowExecutionOrderOverlay)
            {
                // The centre is moved down half a grid before the badge is centred on it.
                Point pt = new Point(AbsoluteBounds.Left + AbsoluteBounds.Width / 2, AbsoluteBounds.Top + AbsoluteBounds.Height / 2 + Adapter.GridSize / 2);

                ICFCOrderedImplementationObject implementationObject = Adapter.Host.ImplementationObject as ICFCOrderedImplementationObject;

                if (implementationObject != null && implementationObject.OrderedImplementationObject == null)
                {
                    implementationObject.OrderByDataFlow();
                }

                if (implementationObject != null && implementationObject.OrderedImplementationObject != null)
                {
                    ICFCItem item = implementationObject.OrderedImplementationObject.Find(ItemId);
                    int nOrder = implementationObject.OrderedImplementationObject.GetExecutionOrder(item);
                    Size sizeOrder = new Size(nOrder > 99 ? 2 * Adapter.GridSize : Adapter.GridSize, Adapter.GridSize);
                    // Moves the point back by half the badge size so that the point becomes the
                    // badge's top-left corner and the badge ends up centred.
                    pt.Offset(-(sizeOrder.Width / 2), -(sizeOrder.Height / 2));
                    Rectangle rectOrder = new Rectangle(pt, sizeOrder);

                    g.FillRectangle(DATAFLOW_BACKGROUND_BRUSH, rectOrder);
                    g.DrawRectangle(DATAFLOW_FOREGROUND_PEN, rectOrder);
                    using (Font fontOwner = new Font(Font.FontFamily, 4f * Font.Size / 5f))
                    {
                        g.DrawString(nOrder.ToString(), fontOwner, DATAFLOW_FOREGROUND_BRUSH, rectOrder, s_stringFormat);
                    }
                }
            }
        }

        /// <summary>
        /// Draws the same data-flow badge just outside the element's right edge, aligned with its
        /// top. Unlike DrawCenterExecutionOrder it never calls OrderByDataFlow, so it draws nothing
        /// until the ordered object has been built.
        /// </summary>
        protected virtual void DrawRightExecutionOrder(Graphics g)
        {
            if (this.Editor != null && this.Editor.ShowExecutionOrderOverlay)
            {
                ICFCOrderedImplementationObject implementationObject = Adapter.Host.ImplementationObject as ICFCOrderedImplementationObject;

                if (implementationObject != null && implementationObject.OrderedImplementationObject != null)
                {
                    ICFCItem item = implementationObject.OrderedImplementationObject.Find(ItemId);
                    int nOrder = implementationObject.OrderedImplementationObject.GetExecutionOrder(item);
                    Rectangle rectOrder = new Rectangle(AbsoluteBounds.Right, AbsoluteBounds.Top, nOrder > 99 ? 2 * Adapter.GridSize : Adapter.GridSize, Adapter.GridSize);

                    g.FillRectangle(DATAFLOW_BACKGROUND_BRUSH, rectOrder);
                    g.DrawRectangle(DATAFLOW_FOREGROUND_PEN, rectOrder);
                    using (Font fontOwner = new Font(Font.FontFamily, 4f * Font.Size / 5f))
                    {
                        g.DrawString(nOrder.ToString(), fontOwner, DATAFLOW_FOREGROUND_BRUSH, rectOrder, s_stringFormat);
                    }
                }
            }
        }

        /// <summary>
        /// A bookmark counts for this element when the bookmark manager has one at the position
        /// combined from ItemId and sub-position 0. The icon is drawn 16x16 at the top-left corner,
        /// one pixel down, and bOffset moves it down one grid.
        /// </summary>
        protected void DrawBookmarkIfSet(Graphics g, bool bOffset)
        {
            IBookmarkManager bmmgr = APEnvironment.BookmarkMgrOrNull;
            if (bmmgr != null && bmmgr.GetBookmark(Adapter.Host.ProjectHandle, Adapter.Host.ObjectGuid, PositionHelper.CombinePosition(ItemId, 0)) != null)
            {
                Rectangle rect = AbsoluteBounds;

                Rectangle rectangle = new Rectangle(rect.Left, rect.Top + 1, 16, 16);

                if (bOffset)
                    rectangle.Offset(0, Adapter.GridSize);

                g.DrawIcon(s_bookmarkIcon, rectangle);
            }
        }

        protected void DrawBreakpointIfSet(Graphics g, bool bOffset)
        {
            // Breakpoints exist only for an online application, so an empty application guid skips
            // the whole lookup.
            if (Adapter.Host.OnlineState.OnlineApplication == System.Guid.Empty)
                return;

            // get breakpoint
            IBPManager7 bpmgr = APEnvironment.BPMgrOrNull;
            if (bpmgr != null)
            {
                IBP[] abps = bpmgr.GetBreakpoints(Adapter.Host.OnlineState.OnlineApplication, Adapter.Host.ProjectHandle, Adapter.Host.ObjectGuid);
                IBP bp = null;
                if (abps != null)
                {
                    // Position values pack an element id and a reserved part; only the element id
                    // is compared, and the first matching breakpoint is drawn.
                    foreach (IBP b in abps)
                    {
                        long nElementId;
                        short nReserved;
                        PositionHelper.SplitPosition(b.Position, out nElementId, out nReserved);
                        if (nElementId == ItemId)
                        {
                            bp = b;
                            break;
                        }
                    }
                }

                // draw breakpoint
                if (bp != null)
                {
                    Rectangle rect = AbsoluteBounds;
                    Point pt = new Point(rect.Left + Adapter.GridSize / 2, rect.Top + Adapter.GridSize / 2);

                    // Example with GridSize 16: the centre is (Left + 8, Top + 8) and the radius
                    // 6, giving a 12x12 circle inside the first grid cell.
                    int nRadius = Adapter.GridSize / 2 - 2;
                    Rectangle rectGrip = new Rectangle(pt.X - nRadius, pt.Y - nRadius, 2 * nRadius, 2 * nRadius);

                    if (bOffset)
                    {
                        rectGrip.Offset(0, Adapter.GridSize);
                    }

                    // paint breakpoint
                    if (bpmgr != null)
                    {
                        IBPHelper bpHelper = bpmgr.CreateBreakpointHelper();
                        // The extended helper interface also receives the online instance path;
                        // otherwise the basic overload paints without it.
                        if (bpHelper is IBPHelper2)
                        {
                            (bpHelper as IBPHelper2).PaintBreakpoint(bp, Adapter.Host.OnlineState.InstancePath, g, rectGrip);
                        }
                        else
                        {
                            bpHelper.PaintBreakpoint(bp, g, rectGrip);
                        }
                    }
                    else
                    {
                        if (bp.IsEnabled)
                        {
                            g.FillEllipse(Brushes.DarkRed, rectGrip);
                            g.DrawEllipse(Pens.DarkRed, rectGrip);
                        }
                        else
                        {
                            g.FillEllipse(Brushes.LightGray, rectGrip);
                            g.DrawEllipse(Pens.DarkRed, rectGrip);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// show arrow to signal the current statement
        /// </summary>
        protected void DrawCurrentStatementIfSet(Graphics g, bool bOffset)
        {
            // The arrow appears only while inline monitoring is active and the adapter's current
            // position is this element.
            if (Adapter.CurrentPositionId == ItemId
                && Adapter.InlineMonitoring != null)
            {
                Rectangle rect = AbsoluteBounds;
                // The arrow is 8 by 8 pixels; subtracting 4 centres it in the top-left grid cell.
                int nLeft = AbsoluteBounds.X + Adapter.GridSize / 2 - 4;
                int nTop = AbsoluteBounds.Y + Adapter.GridSize / 2 - 4;
                if (bOffset)
                {
                    nTop += Adapter.GridSize;
                }

                // Eight points trace a right-pointing arrow: the shaft runs from y+2 to y+6 up to
                // x+4, and the head spans y to y+8 with its tip at (x+8, y+4). The last point
                // repeats the first to close the outline.
                Point[] apt = new Point[8];
                apt[0] = new Point(nLeft, nTop + 2);
                apt[1] = new Point(nLeft + 4, nTop + 2);
                apt[2] = new Point(nLeft + 4, nTop);
                apt[3] = new Point(nLeft + 8, nTop + 4);
                apt[4] = new Point(nLeft + 4, nTop + 8);
                apt[5] = new Point(nLeft + 4, nTop + 6);
                apt[6] = new Point(nLeft, nTop + 6);
                apt[7] = new Point(nLeft, nTop + 2);

                g.FillPolygon(Brushes.Yellow, apt);
                g.DrawPolygon(Pens.Black, apt);
            }
        }

        /// <summary>
        /// Repaints on every selection change because border colour, border thickness and the group
        /// marker all depend on Selected.
        /// </summary>
        protected override void OnSelectedChanged(System.EventArgs e)
        {
            base.OnSelectedChanged(e);

            this.Invalidate();
        }

        /// <summary>
        /// Picks the text that the input assistant should edit. A simple element uses its first
        /// text; a complex one uses the text that follows one text per pin, for example Texts[3]
        /// for two inputs and one output. Returns null when the item is not an ICFCElement.
        /// </summary>
        protected CFCTextCell GetInputAssistantTargetCell(bool bComplex)
        {
            ICFCElement element = Adapter.Host.ImplementationObject.Find(ItemId) as ICFCElement;
            if (element == null)
                return null;

            int nIndex = 0;
            if (bComplex)
            {
                nIndex = element.Inputs.Count + element.Outputs.Count;
            }

            ICFCText text = element.Texts[nIndex] as ICFCText;

            return Adapter.GetCellForItem(text.Id) as CFCTextCell;
        }

        /// <summary>
        /// Requires the item to resolve to an ICFCElement with at least one text; it returns the
        /// cell shown for Texts[0].
        /// </summary>
        protected CFCTextCell GetTextCellOfSimpleElement()
        {
            ICFCText text = (Adapter.Host.ImplementationObject.Find(ItemId) as ICFCElement).Texts[0] as ICFCText;

            return Adapter.GetCellForItem(text.Id) as CFCTextCell;
        }

        /// <summary>
        /// Diff-state properties that only read and write the backing flags. Changing them does not
        /// repaint the cell, so a caller must invalidate it for DrawBorder to show the new state.
        /// </summary>
        public bool Added
        {
            get { return _bAdded; }
            set { _bAdded = value; }
        }

        public bool Deleted
        {
            get { return _bDeleted; }
            set { _bDeleted = value; }
        }

        public bool Changed
        {
            get { return _bChanged; }
            set { _bChanged = value; }
        }

        public bool Accepted
        {
            get { return _bAccepted; }
            set { _bAccepted = value; }
        }

        public bool DeletedAfter
        {
            get { return _bDeletedAfter; }
            set { _bDeletedAfter = value; }
        }

        public bool DeletedBefore
        {
            get { return _bDeletedBefore; }
            set { _bDeletedBefore = value; }
        }

        /// <summary>
        /// draw message indications
        /// </summary>
        /// <param name="g"></param>
        protected void DrawMessageIndications(Graphics g)
        {
            if (this.Editor != null)
            {
                // Filters the editor's indications down to this element; when any exist they are
                // drawn by the name text cell, not on the box itself.
                var messageIndications = this.Editor.MessageIndicationController.GetMessageIndications(p => p.ItemId == ItemId);
                if (messageIndications.Any())
                {
                    CFCTextCell firstText = GetNameTextCell();
                    if (firstText != null)
                        firstText.DrawMessageIndication(g, messageIndications);
                }
            }
        }

        /// <summary>
        /// Each pin-count property looks the element up again on every read; the assertion applies
        /// only in debug builds.
        /// </summary>
        int ICFCBasicElementCell.MaxInputPinCount
        {
            get
            {
                ICFCElement element = Adapter.Host.ImplementationObject.Find(ItemId) as ICFCElement;
                Debug.Assert(element != null);
                return element.MaxInputPinCount;
            }
        }

        int ICFCBasicElementCell.MaxOutputPinCount
        {
            get
            {
                ICFCElement element = Adapter.Host.ImplementationObject.Find(ItemId) as ICFCElement;
                Debug.Assert(element != null);
                return element.MaxOutputPinCount;
            }
        }

        int ICFCBasicElementCell.MinInputPinCount
        {
            get
            {
                ICFCElement element = Adapter.Host.ImplementationObject.Find(ItemId) as ICFCElement;
                Debug.Assert(element != null);
                return element.MinInputPinCount;
            }
        }

        int ICFCBasicElementCell.MinOutputPinCount
        {
            get
            {
                ICFCElement element = Adapter.Host.ImplementationObject.Find(ItemId) as ICFCElement;
                Debug.Assert(element != null);
                return element.MinOutputPinCount;
            }
        }



        /// <summary>
        /// Explicit IGfxCell members that hand each call to the cell's own property or method of
        /// the same name.
        /// </summary>
        Rectangle IGfxCell.Bounds
        {
            get { return this.Bounds; }
        }

        string IGfxCell.Text
        {
            get { return this.Text; }
        }

        bool IGfxCell.Enabled
        {
            get { return this.Enabled; }
        }

        bool IGfxCell.Visible
        {
            get { return this.Visible; }
        }

        void IGfxCell.Focus()
        {
            this.Focus();
        }
    }
}
