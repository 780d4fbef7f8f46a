/*
 * Picture box that sets anti-aliased smoothing, high-quality compositing and bicubic interpolation
 * before the base class paints, so scaled images look smooth.
 */
using System.Windows.Forms;

namespace PELTELOR.ElreVia.DeviceEditorCANbus.Controls
{
    class HighQualitySmoothPictureBox : PictureBox
    {
        protected override void OnPaint(PaintEventArgs pe)
        {
            pe.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            pe.Graphics.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
            pe.Graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
            base.OnPaint(pe);
        }
    }
}
