/*
 * Builds the accessory shape on top of the group the base maker returns, which must be an NGroup
 * for the cast result to be usable. A transparent slot-sized rectangle gives the output port an
 * anchor, and the port sits 25 across and 75 down from it. A centered name label is placed 12
 * units above the top. Port elements are created before the port is added, and bounds are
 * recomputed last so that the label above the rectangle is included.
 */
using System.Drawing;
using DevicesShapeMakers.ShapeMakers.DevicesBase;
using DevicesShapeMakers.Wrappers;
using Nevron;
using Nevron.Diagram;
using Nevron.GraphicsCore;

namespace LantaLor.ShapeMakers.ShapeMakers.Accessories
{
	public class HX9102ShapeMaker : AccessoryShapeMaker
    {
		public HX9102ShapeMaker(IDeviceBaseWrapper deviceBaseWrapper) : base(deviceBaseWrapper)
        {
        }

        public override NShape CreateNewShape()
        {
            NGroup shape = base.CreateNewShape() as NGroup;

            NRectangleShape baseShape = new NRectangleShape(0, 0, SlotSize.Width, SlotSize.Height);
            baseShape.Protection = new NAbilities((AbilitiesMask)1033);
            baseShape.Style.FillStyle = new NColorFillStyle(Color.Transparent);
            shape.Shapes.AddChild(baseShape);

            shape.CreateShapeElements(ShapeElementsMask.Ports);
            NPointPort point = new NPointPort(PointIndexMode.Number, 0);
            point.Offset = new NSizeF(25f, 75f);
            point.Type = PortType.Out;
			point.AnchorUniqueId = baseShape.UniqueId;
            shape.Ports.AddChild(point);

	        NTextShape connectorNameShape = new NTextShape(Name, 0f, -12f, SlotSize.Width, 10f)
	        {
		        Protection =
			        new NAbilities((AbilitiesMask)1033),
		        Style = {TextStyle = new NTextStyle {StringFormatStyle = {HorzAlign = HorzAlign.Center}}}
	        };
	        shape.Shapes.AddChild(connectorNameShape);
	        shape.UpdateModelBounds();
            return shape;
        }
	}
}
