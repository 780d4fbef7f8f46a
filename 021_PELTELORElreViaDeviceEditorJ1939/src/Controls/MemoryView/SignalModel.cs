/*
 * Draws one signal in the memory view as a run of bit rectangles. Each bit is filled in the
 * signal's color, outlined in white and crossed by a thin line. A thick vertical mark sits at the
 * first bit, an arrowhead at the last, and the name follows. SignalPositionChanged moves the
 * signal between BitBox instances by unregistering from the old boxes and registering with the new
 * ones, so each box can count the signals sharing it. HalfBitHeight is only refreshed inside
 * GetBrushColor, which the drawing loop calls before any position that depends on it.
 */
using PELTELOR.ElreVia.DeviceEditorJ1939.ECUPages;
using System.Collections.Generic;
using System.Drawing;

namespace PELTELOR.ElreVia.DeviceEditorJ1939.Controls.MemoryView
{
    /// <summary>
    /// Graphical representation of a signal in the memory view.
    /// </summary>
    public class SignalModel
    {
        private static readonly SolidBrush BlackBrush = new SolidBrush(Color.Black);
        private static readonly SolidBrush WhiteBrush = new SolidBrush(Color.White);
        private static readonly Pen RedPenThick = new Pen(Color.Red, 2f);
        private static readonly Pen BlackPenThin = new Pen(Color.Black, 1.5f);
        private static readonly Pen BlackPenThick = new Pen(Color.Black, 2f);
        private static readonly Pen WhitePen = new Pen(Color.White);

        public ColorManager ColorManager { get; set; }

        public ConfigSignal Signal { get; set; }

        public int BitWidth { get; set; }

        public int BitHeight { get; set; }

        private int HalfBitHeight { get; set; }

        public List<BitBox> SignalBitBoxList { get; set; } = new List<BitBox>();

        private Font DefaultFont { get; } = SystemFonts.DefaultFont;

        /// <summary>
        /// True if no bit of the signal is occupied by this signal alone.
        /// </summary>
        public bool AllBitsIntersected
        {
            // A box holding this signal alone makes this false. An empty list makes it true.
            get { return !SignalBitBoxList.Exists(bitBox => bitBox.GetSignalCountInBitBox() == 1); }
        }

        public Brush GetBrushColor()
        {
            // Integer division, so BitHeight 25 gives 12. DrawBits relies on this assignment
            // happening in its fill loop before it positions the marks and arrowhead.
            HalfBitHeight = BitHeight / 2;
            if (ColorManager != null && Signal != null)
                return ColorManager.GetColorForSignal(Signal);
            return null;
        }

        public void UnregisterSignal()
        {
            if (SignalBitBoxList == null)
                return;

            foreach (BitBox bitBox in SignalBitBoxList)
                bitBox.UnRegisterSignal(this);
        }

        /// <summary>
        /// A null list leaves the current boxes and registrations untouched.
        /// </summary>
        public void SignalPositionChanged(List<BitBox> newBitBoxList)
        {
            if (newBitBoxList == null)
                return;

            // The old boxes are released before the list is replaced; otherwise they would keep
            // counting this signal. A box in both lists is unregistered and then registered again.
            foreach (BitBox bitBox in SignalBitBoxList)
                bitBox.UnRegisterSignal(this);

            SignalBitBoxList = newBitBoxList;

            foreach (BitBox bitBox in SignalBitBoxList)
                bitBox.RegisterSignal(this);
        }

        public Rectangle GetFirstRectangleFromSignal()
        {
            if (SignalBitBoxList != null && SignalBitBoxList.Count > 0)
                return SignalBitBoxList[0].Bit;
            // An empty list yields an all-zero rectangle.
            return default(Rectangle);
        }

        public Rectangle GetLastRectangleFromSignal()
        {
            if (SignalBitBoxList != null && SignalBitBoxList.Count > 0)
                return SignalBitBoxList[SignalBitBoxList.Count - 1].Bit;
            return default(Rectangle);
        }

        public void Draw(Graphics g)
        {
            // Without bits there is no first or last rectangle to anchor the marks, arrowhead and
            // name.
            if (SignalBitBoxList.Count == 0)
                return;

            DrawBits(g);
        }

        private void DrawBits(Graphics g)
        {
            foreach (BitBox bitBox in SignalBitBoxList)
            {
                g.FillRectangle(GetBrushColor(), bitBox.Bit);
                g.DrawRectangle(WhitePen, bitBox.Bit);
            }

            Rectangle firstRect = GetFirstRectangleFromSignal();
            // This is the right edge of the first bit. The mark spans from five above to fifteen
            // below the half height, so BitHeight 20 gives rows y+5 to y+25.
            int startX = firstRect.X + BitWidth - 1;
            g.DrawLine(BlackPenThick,
                new Point(startX, firstRect.Y + HalfBitHeight - 5),
                new Point(startX, firstRect.Y + HalfBitHeight + 15));

            DrawArrows(g);

            Rectangle lastRect = GetLastRectangleFromSignal();
            // The triangle points left, with its tip at the last bit's left edge and its base ten
            // pixels to the right, centred five pixels below the half height.
            Point[] arrowHead =
            {
                new Point(lastRect.X + 10, lastRect.Y + HalfBitHeight + 15),
                new Point(lastRect.X + 10, lastRect.Y + HalfBitHeight - 5),
                new Point(lastRect.X, lastRect.Y + HalfBitHeight + 5)
            };

            // Equal counts mean every bit of the signal has a box. Fewer boxes than usBitSize
            // switch to the hollow red arrowhead.
            if (SignalBitBoxList.Count == Signal.usBitSize)
            {
                g.FillPolygon(BlackBrush, arrowHead);
            }
            else
            {
                // signal is not completely visible
                g.FillPolygon(WhiteBrush, arrowHead);
                g.DrawPolygon(RedPenThick, arrowHead);
            }

            DrawStringName(g);
        }

        private void DrawStringName(Graphics g)
        {
            SizeF nameSize = g.MeasureString(Signal.sName, DefaultFont);
            // A row is taken to be nine bit widths wide.
            float rowWidth = BitWidth * 9;
            Rectangle lastRect = GetLastRectangleFromSignal();
            string text;

            // This tests whether the name fits between the last bit's right edge and the row end.
            // If it does, the name is only shortened when it is at least as wide as the signal's
            // bits, for example to 60 for three bits of 20 with a name 70 wide.
            if (rowWidth > lastRect.X + BitWidth - 1 + nameSize.Width)
            {
                if (CheckNameLongerThanSignal(nameSize))
                    text = TruncateString(Signal.sName, DefaultFont, SignalBitBoxList.Count * BitWidth, false, g);
                else
                    text = Signal.sName;
            }
            else
            {
                // Widens the space one bit at a time until it reaches the name, for example
                // BitWidth 20 and padding 4 grow 16, 32, 48. A bit no wider than the padding
                // leaves no space to widen.
                int availableWidth = BitWidth - PgGraphicHelper.StringPadding;
                // The positive check stops the loop when BitWidth does not exceed the padding,
                // where adding a step would never grow the width.
                while (availableWidth > 0 && availableWidth < nameSize.Width)
                    availableWidth += BitWidth - PgGraphicHelper.StringPadding;

                text = TruncateString(Signal.sName, DefaultFont, availableWidth, false, g);
            }

            g.DrawString(text, DefaultFont, BlackBrush, lastRect.X + 10, lastRect.Y + BitHeight * PgGraphicHelper.SignalNamePadding);
        }

        private bool CheckNameLongerThanSignal(SizeF stringSize)
        {
            // A name exactly as wide as the bits counts as longer, so it is truncated too.
            return SignalBitBoxList.Count * BitWidth <= stringSize.Width;
        }

        private void DrawArrows(Graphics g)
        {
            foreach (BitBox bitBox in SignalBitBoxList)
            {
                // The line runs from the right edge to the left edge of each bit, ArrowPadding
                // below the half height.
                int y = bitBox.Bit.Y + HalfBitHeight + PgGraphicHelper.ArrowPadding;
                g.DrawLine(BlackPenThin,
                    new Point(bitBox.Bit.X + BitWidth - 1, y),
                    new Point(bitBox.Bit.X, y));
            }
        }

        /// <summary>
        /// Shortens the text with an ellipsis until it fits into the given width.
        /// </summary>
        /// <param name="text">Text to shorten</param>
        /// <param name="font">Font used for measuring</param>
        /// <param name="width">Available width</param>
        /// <param name="direction">True to cut at the start, false to cut at the end</param>
        /// <param name="g">Graphics used for measuring</param>
        private static string TruncateString(string text, Font font, int width, bool direction, Graphics g)
        {
            int removed = 0;
            bool truncated = false;
            // The first measurement includes the ellipsis. If that already fits, the loop is
            // skipped and the plain text is returned.
            string result = text + "…";
            SizeF size = g.MeasureString(result, font);

            // One character is dropped per pass. For "Speed" where only "Spe…" fits, the passes
            // try "Spee…" and then "Spe…".
            while (size.Width > width)
            {
                removed++;
                // When even one remaining character with the ellipsis is too wide, the full
                // untruncated text is returned.
                if (removed >= text.Length)
                    return text;

                truncated = true;
                result = direction
                    ? "…" + text.Substring(removed)
                    : text.Substring(0, text.Length - removed) + "…";
                size = g.MeasureString(result, font);
            }

            return truncated ? result : text;
        }
    }
}
