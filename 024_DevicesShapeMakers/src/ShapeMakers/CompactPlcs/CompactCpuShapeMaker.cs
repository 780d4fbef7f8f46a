/*
 * Builds the compact controller's diagram shape as a group. The group holds a background image at
 * half its pixel size and an invisible zero-length polyline whose label shows the device name in
 * bold italic. The method is sealed, so subclasses keep this shape as it is.
 */
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using Nevron;
using Nevron.Diagram;
using Nevron.GraphicsCore;
using DevicesShapeMakers.ShapeMakers.DevicesBase;
using DevicesShapeMakers.Wrappers;

namespace DevicesShapeMakers.ShapeMakers.CompactPlcs
{
    public class CompactCpuShapeMaker: DeviceShapeMaker
    {
        #region Constants

        private const AbilitiesMask ProtectedAbilities = (AbilitiesMask)1033;

        #endregion

        #region Constructors

        public CompactCpuShapeMaker(ICompactCpuBaseWrapper baseWrapper) : base(baseWrapper)
        {
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Gets the group with a direct cast, so a base result that is not an NGroup throws an
        /// InvalidCastException at once rather than yielding null.
        /// </summary>
        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope", Justification = "This rule does not apply here.")]
        public sealed override NShape CreateNewShape()
        {
            // Create a group and its cpu shape as a "Diagram representation" for the Compact Logic Controller.
            var dgr = (NGroup)base.CreateNewShape();

            Bitmap background = GetBackgroundImage();
            // Half the bitmap size in each direction: for example, a 600 x 400 image gives a 300 x
            // 200 rectangle at the origin.
            var backgroundShape = new NRectangleShape(0, 0, background.Width / 2f, background.Height / 2f)
            {
                Protection = new NAbilities(ProtectedAbilities)
            };
            backgroundShape.Style.FillStyle = new NImageFillStyle(background);
            backgroundShape.Style.StrokeStyle = new NStrokeStyle(Color.Transparent);
            dgr.Shapes.AddChild(backgroundShape);

            // Create a polyline shape.
            var polyline = new NPolylineShape(new[] { new NPointF(0, 0), new NPointF(0, 0) })
            {
                Protection = new NAbilities(ProtectedAbilities)
            };
            // Both polyline points are (0, 0) and its stroke is transparent, so only the label is
            // drawn. Clearing the existing labels leaves the name as the single label.
            polyline.Labels.RemoveAllChildren();
            var line = new NLogicalLineLabel(Name, polyline.UniqueId, 0, true, true);
            var textStyle = new NTextStyle(new Font(new FontFamily("Arial"), 14, FontStyle.Bold | FontStyle.Italic),
                Color.Black);
            textStyle.StringFormatStyle.HorzAlign = HorzAlign.Center;
            textStyle.Offset = new NPointL(-10, -10);
            NStyle.SetTextStyle(line, textStyle);
            polyline.Labels.AddChild(line);
            polyline.Style.StrokeStyle = new NStrokeStyle(Color.Transparent);
            dgr.Shapes.AddChild(polyline);

            // Recomputes the group bounds after both children are in place.
            dgr.UpdateModelBounds();
            return dgr;
        }
        #endregion

    }
}
