/*
 * Builds the PX2612 diagram shape as a group. It holds a half-size background image, an inward
 * port at one third of the image width, and an invisible polyline that carries the bold italic
 * name label. It also adds two blue guide lines with a text, starting at two thirds of the width.
 * The port and the start of the guide lines share y = 318, so the input and the output marker sit
 * on one level.
 */
using System.Diagnostics.CodeAnalysis;
using Nevron;
using Nevron.Diagram;
using Nevron.GraphicsCore;
using System.Drawing;
using DevicesShapeMakers.ShapeMakers.DevicesBase;
using DevicesShapeMakers.Workaround;
using DevicesShapeMakers.Wrappers;

namespace DevicesShapeMakers.ShapeMakers.Accessories
{
    public class PX2612ShapeMaker: AccessoryShapeMaker
    {
        #region Constants

        private const AbilitiesMask ProtectedAbilities = (AbilitiesMask)1033;

        #endregion

        #region Constructors

        public PX2612ShapeMaker(IDeviceBaseWrapper deviceBaseWrapper) : base(deviceBaseWrapper)
        {
        }

        #endregion

        #region Public methods

        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope", Justification = "This rule does not apply here.")]
        public override NShape CreateNewShape()
        {
		    // Create a group and its shape as a "Diagram representation" for the PX2612.
            var dgr = base.CreateNewShape() as NGroup;
            Bitmap background = GetBackgroundImage();
            
            // The shape is half the bitmap's pixel size in each direction: for example, an 800 x
            // 1200 image gives a 400 x 600 rectangle at the origin.
            var backgroundShape = new NRectangleShape(0, 0, background.Width / 2f, background.Height / 2f)
            {
                Protection = new NAbilities(ProtectedAbilities)
            };
            backgroundShape.Style.FillStyle = new NImageFillStyle(background);
            backgroundShape.Style.StrokeStyle = new NStrokeStyle(Color.Transparent);
            
            dgr.Shapes.AddChild(backgroundShape);
            // Creates the port collection that dgr.Ports needs for the inward port below.
            dgr.CreateShapeElements(ShapeElementsMask.Ports);

            var shapeWidth = backgroundShape.Width;
            // The offset is measured from the anchoring background shape. With a 300-wide
            // background, the port sits at (100, 318).
            var port = new WorkaroundPointPort(PointIndexMode.HardFixed, 1)
            {
                Offset = new NSizeF(shapeWidth / 3, 318),
                Type = PortType.Inward,
#pragma warning disable 618
                Name = GetPortName(DevicesShapeMakers.Connectors.ConnectorType.In, 0),
#pragma warning restore 618
                AnchorUniqueId = backgroundShape.UniqueId
            };
            dgr.Ports.AddChild(port);

            var polyline = new NPolylineShape(new[]
                {new NPointF(0, SlotSize.Height), new NPointF(0, 0)})
            {
                Protection = new NAbilities(ProtectedAbilities)
            };
            // The polyline runs up the left edge from slot height to 0 with a transparent stroke,
            // so only its label is drawn. Removing existing labels leaves the name as its single
            // label.
            polyline.Labels.RemoveAllChildren();
        
            var line = new NLogicalLineLabel(Name, polyline.UniqueId, 0, true, true);
            var textStyle = new NTextStyle(
                new Font(new FontFamily("Arial"), 14, FontStyle.Bold | FontStyle.Italic),
                Color.Black);
            textStyle.StringFormatStyle.HorzAlign = HorzAlign.Center;
            textStyle.Offset = new NPointL(-10, -10);
            NStyle.SetTextStyle(line, textStyle);
            polyline.Labels.AddChild(line);
            polyline.Style.StrokeStyle = new NStrokeStyle(Color.Transparent);
            dgr.Shapes.AddChild(polyline);

            // Continuing the 300-wide example: linesWidth is 100, the output point is (200, 318),
            // the lower corner is (200, 418) and the guide end is (320, 418).
            var linesWidth = shapeWidth/3;

            var outPortPos = new NPointF(linesWidth * 2, 318);
            var lowerLinePost = new NPointF(outPortPos.X, outPortPos.Y + 100);
            var guideShapePost = new NPointF(outPortPos.X + linesWidth + 20, lowerLinePost.Y);

            var disabledOutputText = Strings.ConnectionToOtherHalfCulster;
            var textSize = new NSizeF(200, 10);
            // In that example the text box is placed at (200, 418 - 10 - 5 = 403). Its 10-unit
            // height ends 5 units above the horizontal guide line.
            var textPosition = new NPointF(lowerLinePost.X, lowerLinePost.Y - textSize.Height - 5);
            
            // Create the guide lines.
            dgr.Shapes.AddChild(CreateLine(outPortPos, lowerLinePost));
            dgr.Shapes.AddChild(CreateLine(lowerLinePost, guideShapePost));
            
            var disabledOutputTextShape = new NTextShape(disabledOutputText, textPosition, textSize)
            {
                Protection = new NAbilities(ProtectedAbilities)
            };

            dgr.Shapes.AddChild(disabledOutputTextShape);
            dgr.UpdateModelBounds();

            return dgr;
        }

        #endregion

        #region Private methods
        /// <summary>
        /// Makes a protected blue guide segment, 2 units wide, between the two points. It can be
        /// static because it uses only the constant and its arguments.
        /// </summary>
        private static NLineShape CreateLine(NPointF start, NPointF end)
        {
            var line = new NLineShape(start, end)
            {
                Protection = new NAbilities(ProtectedAbilities),
            };
            line.Style.StrokeStyle = new NStrokeStyle(2, Color.Blue);

            return line;
        }

        #endregion
    }
}
