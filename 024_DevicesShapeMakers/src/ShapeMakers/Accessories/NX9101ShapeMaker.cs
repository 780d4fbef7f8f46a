/*
 * Produces the diagram shape for this accessory. It is a group with a transparent slot-sized
 * rectangle, one outward port at offset (25, 75) from that rectangle, and the device name centred
 * just above the slot.
 */
using Nevron;
using Nevron.Diagram;
using Nevron.GraphicsCore;
using System.Drawing;
using DevicesShapeMakers.ShapeMakers.DevicesBase;
using DevicesShapeMakers.Wrappers;

namespace DevicesShapeMakers.ShapeMakers.Accessories
{
    public class NX9101ShapeMaker : AccessoryShapeMaker
    {
        #region Constants

        private const AbilitiesMask ProtectedAbilities = (AbilitiesMask)1033;

        #endregion

        #region Constructors

        public NX9101ShapeMaker(IDeviceBaseWrapper deviceBaseWrapper) : base(deviceBaseWrapper)
        {
        }

        #endregion
        
        #region Public methods

        /// <summary>
        /// Takes the group from the base maker through an as cast, which relies on the base
        /// returning an NGroup. Otherwise dgr is null and the next member access throws.
        /// </summary>
        public override NShape CreateNewShape()
        {
            // Create a group and its power supply shape as a "Diagram representation".
            var dgr = base.CreateNewShape() as NGroup;

            // Create a rectangle shape for the drawing.
            var powerModule = new NRectangleShape(0, 0, SlotSize.Width, SlotSize.Height)
            {
                Protection = new NAbilities(ProtectedAbilities)
            };
            powerModule.Style.FillStyle = new NColorFillStyle(Color.Transparent);
            dgr.Shapes.AddChild(powerModule);

            // The port collection has to exist before dgr.Ports.AddChild, so it is created here,
            // ahead of the port.
            dgr.CreateShapeElements(ShapeElementsMask.Ports);

            var outPort = new NPointPort(PointIndexMode.HardFixed, 0)
            {
                Offset = new NSizeF(25, 75),
                Type = PortType.Outward,
                AnchorUniqueId = powerModule.UniqueId
            };
            dgr.Ports.AddChild(outPort);

            // The top is -1 * (15 - 3) = -12 and the height is 10, so the name occupies y -12 to
            // -2, just over the rectangle that starts at 0.
            var textShape = new NTextShape(Name, 0, -1 * (15 - 3), SlotSize.Width, 10)
            {
                Protection = new NAbilities(ProtectedAbilities)
            };
            textShape.Style.TextStyle = new NTextStyle();
            textShape.Style.TextStyle.StringFormatStyle.HorzAlign = HorzAlign.Center;
            dgr.Shapes.AddChild(textShape);
            dgr.UpdateModelBounds();

            return dgr;
        }
        #endregion
    }
}
