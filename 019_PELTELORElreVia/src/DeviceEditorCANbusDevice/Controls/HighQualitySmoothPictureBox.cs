/*
 * PictureBox that sets its paint Graphics to antialiasing, high-quality compositing and bicubic
 * interpolation before the base class draws the image.
 */
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Drawing;
using System.ComponentModel.Design;


namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.Controls
{
    class HighQualitySmoothPictureBox : PictureBox
    {
        protected override void OnPaint(PaintEventArgs pe)
        {
            pe.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            pe.Graphics.CompositingQuality = CompositingQuality.HighQuality;
            pe.Graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
            // The settings must come first, because base.OnPaint draws with this Graphics.
            base.OnPaint(pe);
        }
    }
}
