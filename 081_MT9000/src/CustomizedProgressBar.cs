/*
 * Paints a flat bar that fills from the left a width proportional to Value over Maximum in
 * ForeColor, with both clamped so the fill stays inside the control.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace MT9000
{
    /// <summary>
    /// A flat progress bar: the done part is filled with ForeColor.
    /// </summary>
    public class CustomizedProgressBar : Control
    {
        private int maximum = 100;
        private int value;

        public CustomizedProgressBar()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint, true);
            ForeColor = Color.FromArgb(0, 158, 213);
        }

        public int Maximum
        {
            get { return maximum; }
            set
            {
                // Never below 1, so the division in OnPaint cannot be by zero.
                maximum = Math.Max(1, value);
                // Re-clamps the current value to the new maximum, e.g. value 80 under a new
                // Maximum of 50 becomes 50.
                Value = this.value;
            }
        }

        public int Value
        {
            get { return value; }
            set
            {
                // Kept within 0 to maximum, then the control is repainted.
                this.value = Math.Max(0, Math.Min(maximum, value));
                Invalidate();
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            using (var brush = new SolidBrush(ForeColor))
            {
                // Integer math, multiply first: width 200, value 30 and maximum 100 fill 60
                // pixels.
                e.Graphics.FillRectangle(brush, 0, 0, Width * value / maximum, Height);
            }
        }
    }
}
