/*
 * Builds the diagram shape for a rack: a half-scale bitmap body with one inward port per slot,
 * plus a vertical name line carrying a label. Ports are named Slot_01, Slot_02 and so on and are
 * added in slot order. A zero-based slot index is therefore one less than the number in the port's
 * name, which CanConnect parses, and is also the position RestoreConnections indexes by.
 * UpdateName finds the name line and its RackNo_label and rewrites the text as the name plus the
 * two-digit rack number.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Globalization;
using System.Linq;
using DevicesShapeMakers.ShapeMakers.Connectors;
using DevicesShapeMakers.Workaround;
using DevicesShapeMakers.Wrappers;
using Nevron;
using Nevron.Diagram;
using Nevron.GraphicsCore;

namespace DevicesShapeMakers.ShapeMakers.DevicesBase
{
    public class RackShapeMaker : DeviceShapeMaker
    {
        #region Constructors

        public RackShapeMaker(IRackBaseWrapper rackBaseWrapper) : base(rackBaseWrapper)
        {
            // Nothing to do here.
        }

        #endregion

        #region Fields

        private NPolylineShape _moduleNameShape;
        private NLabel _moduleNameLabel;

        #endregion

        #region Properties

        /// <summary>
        /// Hides the base property with the rack wrapper type, which the only constructor requires.
        /// </summary>
        public IRackBaseWrapper DeviceBaseWrapper => (IRackBaseWrapper) base.DeviceBaseWrapper;

        public uint Slots => DeviceBaseWrapper.Slots;

        // A rack has no Connectors/OutwardConnector.
        public override OutwardConnector OutwardConnector => null;

        #endregion

        #region Methods

        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope",
            Justification = "This rule does not apply here.")]
        public override NShape CreateNewShape()
        {
            NGroup newShape = base.CreateNewShape() as NGroup;

            // create the bottom rectangle that represents the device
            NRectangleShape rectangleShape = new NRectangleShape(0f, 0f,
                                                    DeviceBitmap.Width/2f, DeviceBitmap.Height/2f);
            // The body is drawn at half the bitmap's pixel size, so bitmap pixel measurements
            // below are halved as well.
            rectangleShape.Protection = new NAbilities((AbilitiesMask)0x409);
            rectangleShape.Style.FillStyle = new NImageFillStyle(DeviceBitmap);
            rectangleShape.Style.StrokeStyle = new NStrokeStyle(Color.Transparent);
            newShape.Shapes.AddChild(rectangleShape);

            newShape.CreateShapeElements(ShapeElementsMask.Ports);

            // Slot spacing in shape units: the bitmap width less 114 pixels, halved for the
            // half-scale body, divided across the slots. For example, width 514 with 4 slots gives
            // 50, placing the ports at 60, 110, 160 and 210.
            float slotPixleWidth = (DeviceBitmap.Width - 114f)/2f/Slots;
            float offset = slotPixleWidth;
            float additionalOffset = 10;

            for (int slotIndex = 0; slotIndex < Slots; slotIndex++)
            {
                offset = slotPixleWidth*(slotIndex + 1);

                // From the ninth slot (index 8) onward, each port sits one unit further left than
                // the spacing alone would place it.
                if (slotIndex == 8)
                {
                    additionalOffset--;
                }

                // The point index equals slotIndex, while the name carries slotIndex + 1 in two
                // digits, so index 0 is Slot_01.
                NConnectionPoint portCP = new WorkaroundPointPort(PointIndexMode.Index, slotIndex);
                portCP.Offset = new NSizeF(offset + additionalOffset, SlotSize.Height/3);
                portCP.Type = PortType.Inward;
                portCP.Name = string.Format(CultureInfo.InvariantCulture, "Slot_{0:00}", slotIndex + 1);
                portCP.AnchorUniqueId = rectangleShape.UniqueId;
                newShape.Ports.AddChild(portCP);
            }

            // create the module name
            NPolylineShape moduleNameShape = new NPolylineShape(new[]
                                                                    {
                                                                        new NPointF(0f, SlotSize.Height),
                                                                        new NPointF(0f, 0f)
                                                                    });
            moduleNameShape.Protection = new NAbilities((AbilitiesMask)0x409);
            // Default labels are cleared so that the RackNo_label added below is the only label
            // GetModuleNameLabel can find.
            moduleNameShape.Labels.RemoveAllChildren();

            NLogicalLineLabel l = new NLogicalLineLabel
                (Name, moduleNameShape.UniqueId, 0, true, true);
            l.Name = "RackNo_label";

            NTextStyle labelStyle = new NTextStyle(new Font(new FontFamily("Arial"), 14f, FontStyle.Bold | FontStyle.Italic), Color.Black);
            labelStyle.StringFormatStyle.HorzAlign = HorzAlign.Center;
            labelStyle.Offset = new NPointL(-10, -10);
            NStyle.SetTextStyle(l, labelStyle);

            moduleNameShape.Labels.AddChild(l);

            // The line's stroke is transparent, so only its label is visible.
            moduleNameShape.Style.StrokeStyle = new NStrokeStyle(Color.Transparent);
            newShape.Shapes.AddChild(moduleNameShape);

            newShape.UpdateModelBounds();

            return newShape;
        }

        public override bool CanConnect(InwardConnector portBeingConnected, OutwardConnector externalPort)
        {
            if (base.CanConnect(portBeingConnected, externalPort))
            {
                // Takes the digits after the underscore in the slot port name and subtracts one,
                // e.g. Slot_03 gives slot index 2, which the wrapper checks against the module
                // being offered.
                var portId = int.Parse(portBeingConnected.Port.Name.Split('_')[1], CultureInfo.InvariantCulture) - 1;

                return DeviceBaseWrapper.CanConnectTo(externalPort.ParentWrapper, portId);
            }

            return false;
        }

        public override void RestoreConnections(FindShapeByUniqueId findShape)
        {
            var moduleGuids = DeviceBaseWrapper.GetModuleGuids();

            foreach (var moduleGuid in moduleGuids)
            {
                var module = findShape(moduleGuid);

                // Each module found on the diagram is plugged back into the rack port at its
                // RackSlot position; a GUID with no matching shape is skipped.
                if (module != null)
                {
                    var moduleWrapper = (IModuleBaseWrapper)DeviceBaseWrapper.GetDeviceByShape(module);
                    var locationInRack = moduleWrapper.RackSlot;

                    moduleWrapper.DeviceShapeMaker.OutwardConnector.Port.Connect(
                        Shape.Ports.GetChildAt(locationInRack) as NPort);
                }
            }
        }

        public override void UpdateName()
        {
            // Both lookups are cached; a null result is searched for again on the next call.
            if (_moduleNameShape == null)
            {
                _moduleNameShape = GetModuleNameShape();
            }

            if (_moduleNameLabel == null)
            {
                _moduleNameLabel = GetModuleNameLabel(_moduleNameShape);
            }

            // For example, name R with rack number 2 gives "R(02)".
            string text = string.Format(CultureInfo.InvariantCulture,
                "{0}({1:00})", Name, DeviceBaseWrapper.Number);

            // The text is written only when both shapes exist, the text differs and the shape has
            // a history service; the write happens while history is paused.
            if (_moduleNameShape != null && _moduleNameLabel != null && _moduleNameLabel.Text != text && _moduleNameShape.HistoryService != null)
            {
                _moduleNameShape.HistoryService.Pause();
                _moduleNameLabel.Text = text;
                _moduleNameLabel.HistoryService.Resume();
            }
        }

        private static NLabel GetModuleNameLabel(NPolylineShape moduleNameShape)
        {
            var labels = moduleNameShape.Labels;

            if (labels != null)
            {
                foreach (NDiagramElement item in labels)
                {
                    if (item.Name == "RackNo_label")
                    {
                        return item as NLabel;
                    }
                }
            }

            return null;
        }

        [SuppressMessage("Microsoft.Globalization", "CA1307:SpecifyStringComparison", Justification = "TODO: Fix and remove this when possible.")]
        private NPolylineShape GetModuleNameShape()
        {
            foreach (NShape shape in (Shape as NGroup).Shapes)
            {
                // Returns the first direct child whose name equals "PolylineShape", or null if
                // there is none.
                if (shape.Name.Equals("PolylineShape"))
                {
                    return shape as NPolylineShape;
                }
            }

            return null;
        }

        #endregion
    }
}
