/*
 * Draws a horizontal gradient bar whose filled width follows Value between MinValue and MaxValue.
 * The gradient spans the whole control, so a partly filled bar shows only its starting colors.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Evsatro.Forms
{
    /// <summary>
    /// A progress bar painted as a gradient from StartColor to EndColor.
    /// </summary>
    public class ProgressBar : Control
    {
        int _value;

        public ProgressBar()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint, true);
        }

        public bool Animate { get; set; }

        public Color StartColor { get; set; }

        public Color EndColor { get; set; }

        public int MinValue { get; set; }

        public int MaxValue { get; set; } = 100;

        public int Value
        {
            get { return _value; }
            set
            {
                // Clamps the value into range: with the defaults 0 and 100, 150 becomes 100 and -5
                // becomes 0. Changing the limits later does not re-clamp the stored value.
                _value = Math.Max(MinValue, Math.Min(MaxValue, value));
                Invalidate();
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // The long product avoids int overflow; for example, Width 200 and Value 25 on 0..100
            // give 50 pixels. Equal or reversed limits give a width of 0, so nothing is drawn.
            int width = MaxValue > MinValue ? (int)((long)Width * (_value - MinValue) / (MaxValue - MinValue)) : 0;
            if (width <= 0 || Height <= 0)
                return;
            using (var brush = new LinearGradientBrush(new Rectangle(0, 0, Width, Height), StartColor, EndColor, LinearGradientMode.Horizontal))
            {
                e.Graphics.FillRectangle(brush, 0, 0, width, Height);
            }
        }
    }
}
