/*
 * Builds the diagram group that draws a single rack module, and holds the module dimensions that
 * the rack and power-supply makers also use. CreateModuleShape adds children in a fixed order: a
 * transparent margin rectangle, the image-filled device body, a tilted transparent stripe, an
 * outlined slot frame reaching above the body, then one port and two text labels. Port elements
 * are created on the group before the port is added, and the port is anchored to the body
 * rectangle by its unique id. Callers add connectors afterwards and then call UpdateModelBounds
 * themselves.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System;   //   Math
using Nevron;
using Nevron.GraphicsCore;
using Nevron.Diagram;
using Font = System.Drawing.Font;
using FontFamily = System.Drawing.FontFamily;
using FontStyle = System.Drawing.FontStyle;

namespace LantaLor.ShapeMakers.Helper
{
	public static class ShapeHelper
    {
        /// <summary>
        /// Height of the rack area: the slot frame below spans it plus 30 units above, and
        /// power-supply connector panels start just under it.
        /// </summary>
        public static readonly float HadronRackHeight = 465f;
        /// <summary>
        /// Size of one slot; module widths are this width times the slot count.
        /// </summary>
        public static readonly NSizeF HadronSlotSize = new NSizeF(70, 448);

		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope", Justification = "This rule does not apply here.")]
		public static NGroup CreateModuleShape(string name, uint slots, Color borderColor, Bitmap backgroundImage)
        {
            NGroup shape = new NGroup();
            shape.Protection = new NAbilities((AbilitiesMask)13312);
            shape.Name = name;
            shape.RouteObstacleType = RouteObstacleType.AlwaysObstacle;

            // Sized to one slot plus a 10-unit margin on each side, whatever the slot count: 90 by
            // 468, starting at (-10,-10).
            NRectangleShape shadowShape = new NRectangleShape(-10, -10, HadronSlotSize.Width + 20, HadronSlotSize.Height + 20);
            shadowShape.Name = "Shadow";
            shadowShape.Protection = new NAbilities((AbilitiesMask)1033);
            
            shadowShape.Style.FillStyle = new NColorFillStyle(Color.Transparent);
            shadowShape.Style.StrokeStyle = new NStrokeStyle(Color.Transparent);
            shape.Shapes.AddChild(shadowShape);

            // The extra unit widens the body past the slot multiple, so two slots give 141 by 448.
            NRectangleShape deviceShape = new NRectangleShape(0, 0, (HadronSlotSize.Width * slots) + 1, HadronSlotSize.Height);
            deviceShape.Name = "Rect";
            deviceShape.Protection = new NAbilities((AbilitiesMask)1033);
            deviceShape.Style.FillStyle = new NImageFillStyle(backgroundImage);
            deviceShape.Style.StrokeStyle = new NStrokeStyle(Color.Transparent);
            shape.Shapes.AddChild(deviceShape);

            // The angle's tangent is 70/448, about 0.155 radians, and the stripe height is 448
            // divided by its cosine, about 453.4. That is the length of the slot's diagonal, so
            // the rotated stripe spans it from corner to corner.
            float striptAngle = (float)Math.Atan(HadronSlotSize.Width / HadronSlotSize.Height);
            float stripHeigth = (float)(HadronSlotSize.Height / Math.Cos(striptAngle));
            NRectangleShape stripShape = new NRectangleShape(HadronSlotSize.Width - 10, 0, 20, stripHeigth);
            stripShape.Transform = new NMatrix2DF(striptAngle, new NPointF(HadronSlotSize.Width - 10, 0));
            stripShape.Name = "Stripe";
            stripShape.Protection = new NAbilities((AbilitiesMask)1033);
            stripShape.Style.FillStyle = new NColorFillStyle(Color.Transparent);
            stripShape.Style.StrokeStyle = new NStrokeStyle(Color.Transparent);
            shape.Shapes.AddChild(stripShape);

            // The frame is inset 3 units on each side and starts 30 above the body; for two slots
            // it is x 3, width 134, y -30, height 495.
            NRectangleShape slotShape = new NRectangleShape( 3, -30, (HadronSlotSize.Width * slots) - 6, HadronRackHeight + 30);
            slotShape.Protection = new NAbilities((AbilitiesMask)1033);
            slotShape.Style.FillStyle = new NColorFillStyle(Color.Transparent);
            slotShape.Style.StrokeStyle = new NStrokeStyle(2.5f,borderColor);
            slotShape.Style.StrokeStyle.Pattern = (LinePattern)0xFF00;
            shape.Shapes.AddChild(slotShape);
            // Port elements must exist on the group before Ports.AddChild below.
            shape.CreateShapeElements(ShapeElementsMask.Ports);

            NPointPort point = new NPointPort(PointIndexMode.Number, 0);
            // The offset is measured from the body, and 448/3.55 puts the port about 126.2 units
            // down and 20 across.
            point.Offset = new NSizeF(20, deviceShape.Height / 3.55f);
            point.Type = PortType.Out;
            point.Name = "Port_01";
            point.AnchorUniqueId = deviceShape.UniqueId;
            shape.Ports.AddChild(point);

	        NTextShape label = new NTextShape(name, 0f, 0f, HadronSlotSize.Width * 2 + 30f, (HadronSlotSize.Width * 2) + 30f);
			// With the 70-unit slot width this is -60, or -102 after the one-slot factor, and it
			// becomes the label's horizontal translation.
			float offsetCorrector=10f-HadronSlotSize.Width ;

			if (slots == 1)
			{
				offsetCorrector *= 1.7f;			// adjustment factor for one slot 
			}
			// The 0.7071 entries are the sine and cosine of 45 degrees, so the label is turned by
			// 45 degrees and moved by offsetCorrector horizontally and -150 vertically.
			label.Transform = new NMatrix2DF(0.7071067811865475f, -0.7071067811865475f, 0.7071067811865475f, 0.7071067811865475f,offsetCorrector, -150f);
	        label.Name = "DeviceTypeNameWithSlot";
            label.Protection = new NAbilities((AbilitiesMask)1033);
	        label.Style.TextStyle = new NTextStyle(new Font(new FontFamily("Arial"), 12, FontStyle.Bold), Color.Black);
	        label.Style.TextStyle.StringFormatStyle.HorzAlign = HorzAlign.Center;
	        label.Style.TextStyle.StringFormatStyle.VertAlign = VertAlign.Bottom;
            shape.Shapes.AddChild(label);

            NTextShape objectLabel = new NTextShape(name, 0f, 0f, deviceShape.Height, 15f);
			// The matrix turns the text by 90 degrees so it runs along the body. Its box is as
			// long as the body is high and is placed at width-24, height-35, for example (47, 413)
			// for one slot.
			objectLabel.Transform = new NMatrix2DF(0.0f, -1f, 1f, 0f, deviceShape.Width - 24f, deviceShape.Height-35f);
            objectLabel.Name = "ObjectName";
            objectLabel.Protection = new NAbilities((AbilitiesMask)1033);
            objectLabel.Style.TextStyle = new NTextStyle(new Font(new FontFamily("Arial"), 9, FontStyle.Bold), Color.White);
            objectLabel.Style.TextStyle.StringFormatStyle.HorzAlign = HorzAlign.Center;
            shape.Shapes.AddChild(objectLabel);
            return shape;
        }
    }
}
