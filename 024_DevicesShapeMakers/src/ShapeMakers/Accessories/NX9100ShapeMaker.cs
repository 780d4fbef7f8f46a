/*
 * Builds this accessory's diagram shape as a group. The group holds a transparent rectangle the
 * size of one slot, one outward port anchored on that rectangle, and a centred caption with the
 * device name placed just above it.
 */
using Nevron;
using Nevron.Diagram;
using Nevron.GraphicsCore;
using System.Drawing;
using DevicesShapeMakers.ShapeMakers.DevicesBase;
using DevicesShapeMakers.Wrappers;

namespace DevicesShapeMakers.ShapeMakers.Accessories
{
    public class NX9100ShapeMaker: AccessoryShapeMaker
    {
        #region Constants

        private const AbilitiesMask ProtectedAbilities = (AbilitiesMask)1033;

        #endregion

        #region Constructors

        public NX9100ShapeMaker(IDeviceBaseWrapper deviceBaseWrapper) : base(deviceBaseWrapper)
        {
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Gets the group from the base maker with an as cast. This assumes the base returns an
        /// NGroup: any other result leaves dgr null, and the first use of dgr throws.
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

            // Creates the group's port collection. dgr.Ports is used just below, so this call must
            // come before the port is added.
            dgr.CreateShapeElements(ShapeElementsMask.Ports);

            var outPort = new NPointPort(PointIndexMode.HardFixed, 0)
            {
                Offset = new NSizeF(25, 75),
                Type = PortType.Outward,
                AnchorUniqueId = powerModule.UniqueId
            };
            dgr.Ports.AddChild(outPort);

            // Y is -(15 - 3) = -12 and the height is 10, so the caption spans y -12 to -2. That is
            // two units above the rectangle's top edge at 0, centred across the slot width.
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
