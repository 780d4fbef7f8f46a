/*
 * Lays a borderless overlay over an owner form and repaints it about every 40 ms, passing each
 * effect the seconds since the previous paint. Lime is both background and transparency key, so
 * unpainted areas show the owner beneath.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace MasterTool.VisualEffects
{
    /// <summary>
    /// A transparent form laid over another form, on which the visual effects are drawn.
    /// </summary>
    internal class CanvasForm : Form
    {
        readonly List<IEffect> _effects = new List<IEffect>();
        /// <summary>
        /// Started at construction, so the first frame's delta also covers the time before the
        /// first paint.
        /// </summary>
        readonly Stopwatch _clock = Stopwatch.StartNew();
        readonly Timer _timer = new Timer { Interval = 40 };

        CanvasForm(Form owner)
        {
            FormBorderStyle = FormBorderStyle.None;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            // Bounds are copied once; later moves or resizes of the owner are not followed.
            Bounds = owner.Bounds;
            BackColor = Color.Lime;
            TransparencyKey = Color.Lime;
            DoubleBuffered = true;
            Owner = owner;
            _timer.Tick += (s, e) => Invalidate();
            owner.FormClosed += (s, e) => Close();
        }

        public static CanvasForm LoadFrom(Form owner)
        {
            var canvas = new CanvasForm(owner);
            canvas.Show();
            canvas._timer.Start();
            return canvas;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // Read then restarted, e.g. paints 40 ms apart give a deltaTime of about 0.04.
            float deltaTime = (float)_clock.Elapsed.TotalSeconds;
            _clock.Restart();
            foreach (var effect in _effects)
            {
                effect.Draw(deltaTime, e.Graphics);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _timer.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
