/*
 * Builds and maintains the diagram shape for a module that sits in a rack slot. CreateNewShape
 * composes a group of child shapes: a shadow, the bitmap body, a diagonal stripe, a dotted border
 * and two text labels. It also adds one outward port, then CreateConnectors appends a connector
 * box with one port per wrapper connector. Later calls find children by the names given here: the
 * disconnected-signal helpers recolor "Shadow" and "Stripe", and UpdateName rewrites
 * "DeviceTypeNameWithSlot", so renaming those children breaks them. RestoreConnections reattaches
 * the module to the rack port at the position given by its slot.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Globalization;
using System.Linq;
using DevicesShapeMakers.Connectors;
using DevicesShapeMakers.ShapeMakers.Connectors;
using DevicesShapeMakers.Wrappers;
using Nevron;
using Nevron.Diagram;
using Nevron.GraphicsCore;
using Math = System.Math;

namespace DevicesShapeMakers.ShapeMakers.DevicesBase
{
    public class ModuleShapeMaker : DeviceShapeMaker
    {
        #region Constructors

        public ModuleShapeMaker(IModuleBaseWrapper baseWrapper) : base(baseWrapper)
        {
            // Nothing to do here.
        }

        #endregion

        #region Fields

        /// <summary>
        /// Cached reference to the DeviceTypeNameWithSlot text shape, looked up on the first
        /// UpdateName call; if no such child exists it stays null and is searched for again on
        /// later calls.
        /// </summary>
        private NTextShape _moduleNameLabel;

        #endregion

        #region Properties

        /// <summary>
        /// Hides the base property with the narrower wrapper type; the cast holds because the only
        /// constructor takes an IModuleBaseWrapper.
        /// </summary>
        public IModuleBaseWrapper DeviceBaseWrapper => (IModuleBaseWrapper)base.DeviceBaseWrapper;

        /// <summary>
        /// Width of the module in slots; CreateNewShape and CreateConnectors multiply
        /// SlotSize.Width by it, so a two-slot module is twice as wide as a one-slot module.
        /// </summary>
        public uint Slots => DeviceBaseWrapper.Slots;

        #endregion

        #region Methods

        public Color GetBorderColor() => DeviceBaseWrapper.GetBorderColor();

        public bool IsIoModule() => DeviceBaseWrapper.IsIoModule();

        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope",
            Justification = "This rule does not apply here.")]
        public override NShape CreateNewShape()
        {
            // Every child added below is positioned in this group's coordinates, with the body's
            // top-left corner at the origin.
            NGroup newShape = base.CreateNewShape() as NGroup;

            float width = SlotSize.Width * Slots;
            float height = SlotSize.Height;

            // shadow
            NRectangleShape shadowRectangle = new NRectangleShape(-10, -10, width + 20, height + 20);
            // The name "Shadow" is how the disconnected-signal helpers find this rectangle. It
            // reaches 10 units past the body on every side, e.g. an 80 by 100 body gives a shadow
            // from (-10,-10) sized 100 by 120, and it stays transparent until a signal is drawn.
            shadowRectangle.Name = "Shadow";
            shadowRectangle.Protection = new NAbilities((AbilitiesMask)0x409);
            shadowRectangle.Style.FillStyle = new NColorFillStyle(Color.Transparent);
            shadowRectangle.Style.StrokeStyle = new NStrokeStyle(Color.Transparent);
            newShape.Shapes.AddChild(shadowRectangle);

            // main body
            NRectangleShape moduleRectangle = new NRectangleShape(0f, 0f, width + 1f, height);
            // The body is one unit wider than the computed width and is filled with the device
            // bitmap; its model size is reused below for the port offset and the object-name
            // placement.
            moduleRectangle.Name = "Rect";
            moduleRectangle.Protection = new NAbilities((AbilitiesMask)0x409);
            moduleRectangle.Style.FillStyle = new NImageFillStyle(DeviceBitmap);
            moduleRectangle.Style.StrokeStyle = new NStrokeStyle(Color.Transparent);
            newShape.Shapes.AddChild(moduleRectangle);

            // diagonal stripe
            float angle = (float) Math.Atan(width/height);
            const float stripeWidth = 20;
            float stripeHeight = (float) (height/Math.Cos(angle));
            // The stripe is centred horizontally on the body's right edge; the transform built
            // from the angle and the same top point tilts it across the body. It stays transparent
            // until DrawDisconnectedSignal paints it red.
            NRectangleShape stripeRectangle = new NRectangleShape(width - stripeWidth/2, 0f, stripeWidth, stripeHeight);
            stripeRectangle.Transform = new NMatrix2DF(angle, new NPointF(width - stripeWidth/2, 0));
            stripeRectangle.Name = "Stripe";
            stripeRectangle.Protection = new NAbilities((AbilitiesMask)0x409);
            stripeRectangle.Style.FillStyle = new NColorFillStyle(Color.Transparent);
            stripeRectangle.Style.StrokeStyle = new NStrokeStyle(Color.Transparent);
            newShape.Shapes.AddChild(stripeRectangle);

            // exterior border
            const float borderThickness = 2.5f;
            // Dotted frame inset 3 units on each side, reaching from 30 units above the body down
            // to RackHeight; CreateConnectors uses the same inset, stroke width and border color
            // for its box.
            NRectangleShape borderRectangle =
                new NRectangleShape(3f, -30f, width - 6f, RackHeight + 30f);
            borderRectangle.Protection = new NAbilities((AbilitiesMask)0x409);
            borderRectangle.Style.FillStyle = new NColorFillStyle(Color.Transparent);
            borderRectangle.Style.StrokeStyle = new NStrokeStyle(borderThickness, GetBorderColor());
            borderRectangle.Style.StrokeStyle.Pattern = LinePattern.Dot;
            newShape.Shapes.AddChild(borderRectangle);

            // Sets up the group's port elements; this must happen before anything is added to
            // newShape.Ports below.
            newShape.CreateShapeElements(ShapeElementsMask.Ports);

            // create a port
            NConnectionPoint portCP = new NPointPort(PointIndexMode.Index, 0);
            // The offset is measured from the body rectangle named by AnchorUniqueId, so the
            // port's vertical position scales with the body height.
            portCP.Offset = new NSizeF(27.64f, moduleRectangle.Model.Height/3.55f);
            // The port is outward so that it can be plugged into a rack's inward Slot ports.
            portCP.Type = PortType.Outward;
            portCP.Name = "Port_01";
            portCP.AnchorUniqueId = moduleRectangle.UniqueId;
            newShape.Ports.AddChild(portCP);

            // create devicename	
            NTextShape deviceTypeWithSlot = new NTextShape
                                                (Name, 0f, 0f, SlotSize.Width*2 + 30, SlotSize.Width*2 + 30);
            // Horizontal shift for the diagonal label, pulled further left for single-slot
            // modules: SlotSize.Width 20 gives -10, or -17 when Slots is 1.
            float fixX = 10 - SlotSize.Width;
            if (Slots == 1)
            {
                fixX *= 1.7f;
            }
            // The 0.7071 terms rotate the label 45 degrees and move it 120 units up, so it runs
            // diagonally above the module. UpdateName later finds it by the name set next and
            // writes the order number and rack position into it.
            deviceTypeWithSlot.Transform = new NMatrix2DF
                (0.707106769f, -0.707106769f, 0.707106769f, 0.707106769f, fixX, -120f);
            deviceTypeWithSlot.Name = "DeviceTypeNameWithSlot";
            deviceTypeWithSlot.Protection = new NAbilities((AbilitiesMask)0x409);
            deviceTypeWithSlot.Style.TextStyle = new NTextStyle(new Font(new FontFamily("Arial"), 12f, FontStyle.Bold),
                                                                Color.Black);
            deviceTypeWithSlot.Style.TextStyle.StringFormatStyle.HorzAlign = HorzAlign.Center;
            deviceTypeWithSlot.Style.TextStyle.StringFormatStyle.VertAlign = VertAlign.Bottom;
            newShape.Shapes.AddChild(deviceTypeWithSlot);

            // create objectname
            NTextShape objectName = new NTextShape(Name, 0f, 0f, moduleRectangle.Model.Height, 15f);
            var isIoModule = IsIoModule();
            // I/O modules place this label closer to the body's right and bottom edges (18 and 10
            // units in) than other modules do (24 and 20 units in).
            var moduleWidthMargin = isIoModule ? -18 : -24;
            var moduleHeightMargin = isIoModule ? -10 : -20;
            objectName.Transform = new NMatrix2DF
                (0f, -1f, 1f, 0f, moduleRectangle.Model.Width + moduleWidthMargin,
                 moduleRectangle.Model.Height + moduleHeightMargin);
            objectName.Name = "ObjectName";
            objectName.Protection = new NAbilities((AbilitiesMask)0x409);
            objectName.Style.TextStyle = new NTextStyle(new Font(new FontFamily("Arial"), 9f, FontStyle.Bold), Color.White);
            objectName.Style.TextStyle.StringFormatStyle.HorzAlign = HorzAlign.Center;
            newShape.Shapes.AddChild(objectName);

            // The connector box and its ports are added after Port_01, so Port_01 comes before any
            // connector port in the group's port list.
            newShape = CreateConnectors(newShape);

            // Recomputes the group bounds now that every child is in place, including the shadow
            // and the border that extend beyond the body.
            newShape.UpdateModelBounds();

            return newShape;
        }

        public override
            bool CanConnect(InwardConnector portBeingConnected, OutwardConnector externalPort)
        {
            // A failed base check is refused, while a plug that is neither a port nor a plug
            // returns true; a plug reaching a port whose name does not start with "Connector" is
            // also refused.
            if (base.CanConnect(portBeingConnected, externalPort))
            {
                if (externalPort.Port != null)
                {
                    return true;
                }
                else if (externalPort.Plug != null)
                {
                    return portBeingConnected.Port.Name.StartsWith("Connector", StringComparison.Ordinal);
                }

                return true;
            }

            return false;
        }

        public void DrawDisconnectedSignal()
        {
            // Shape is cast to NGroup because CreateNewShape builds a group; the helper then looks
            // up its children by name.
            DrawDisconnectedSignal(Shape as NGroup);
        }

        public void RemoveDisconnectedSignal()
        {
            RemoveDisconnectedSignal(Shape as NGroup);
        }

        public override void RestoreConnections(FindShapeByUniqueId findShape)
        {
            // Only modules placed in a rack have a connection to restore; a rack ID that finds no
            // shape is skipped.
            if (DeviceBaseWrapper.HasRack)
            {
                var locationInRack = findShape(DeviceBaseWrapper.RackUniqueId);
                var portNumber = DeviceBaseWrapper.RackSlot;

                if (locationInRack != null)
                {
                    // RackSlot is used directly as a zero-based position in the rack's port list,
                    // the same index RackShapeMaker.RestoreConnections uses.
                    var portBeingConnected = (NPort)locationInRack.Ports.GetChildAt(portNumber);
                    OutwardConnector.Port.Connect(portBeingConnected);
                }
            }
        }

        public override void UpdateName()
        {
            if (_moduleNameLabel == null)
            {
                _moduleNameLabel = GetModuleNameLabel();
            }

            var hasRack = DeviceBaseWrapper.HasRack;

            var rackNumber = DeviceBaseWrapper.RackNumber;
            var rackSlot = DeviceBaseWrapper.RackSlot;

            var orderNumber = DeviceBaseWrapper.OrderNumber;

            // A null or empty order number falls back to the shape's Name.
            var deviceNameText = string.IsNullOrEmpty(orderNumber) ? Name : orderNumber;
            // With a rack, the rack number and slot are appended as two-digit fields, e.g. order
            // number ABC in rack 1, slot 3 gives "ABC(0103)"; without a rack the plain text is
            // used.
            var text = hasRack
                ? string.Format(CultureInfo.InvariantCulture, "{0}({1:00}{2:00})", deviceNameText, rackNumber, rackSlot).
                      Trim()
                : deviceNameText;

            // The write is skipped when the label is missing, already shows this text, or has no
            // history service. Otherwise the change is made between Pause and Resume, which keeps
            // it out of the recorded history.
            if (_moduleNameLabel != null && _moduleNameLabel.Text != text && _moduleNameLabel.HistoryService != null)
            {
                _moduleNameLabel.HistoryService.Pause();
                _moduleNameLabel.Text = text;
                _moduleNameLabel.HistoryService.Resume();
            }
        }

        [SuppressMessage ("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope",
            Justification = "This rule does not apply here.")]
        protected virtual NGroup CreateConnectors(NGroup shape)
        {
            // Connectors arrive sorted by Order; when there are none, the shape is returned
            // without a connector box.
            var connectors = GetConnectors();

            if (connectors.Length == 0)
            {
                return shape;
            }

            // create the box for the connectors
            NRectangleShape connectorRectangle
                = new NRectangleShape(3,
                                      RackHeight + 5,
                                      SlotSize.Width*Slots - 6,
                                      80);
            // The box sits 5 units below RackHeight and is 80 units high, with the same 3-unit
            // inset as the exterior border; e.g. SlotSize.Width 40 with 2 slots gives a width of
            // 74.
            connectorRectangle.Protection = new NAbilities((AbilitiesMask)0x409);
            connectorRectangle.Style.FillStyle = new NColorFillStyle(Color.White);
            connectorRectangle.Style.StrokeStyle = new NStrokeStyle(2.5f, GetBorderColor());
            connectorRectangle.Style.StrokeStyle.Pattern = LinePattern.Dot;
            shape.Shapes.AddChild(connectorRectangle);

            // Gives the box its own port elements; the connector ports are anchored to the box but
            // added to the outer group's Ports.
            connectorRectangle.CreateShapeElements(ShapeElementsMask.Ports);

            // create each connector
            for (int connectorIndex = 0; connectorIndex < connectors.Length; ++connectorIndex)
            {
                var connector = connectors[connectorIndex];

                NConnectionPoint connectionPoint =
                    new NPointPort(PointIndexMode.Index, 0);

                connectionPoint.AnchorUniqueId = connectorRectangle.UniqueId;

                // Spaces the connectors evenly across the box with equal gaps at both ends: a box
                // width of 90 with two connectors gives x offsets of 30 and 60. Each port sits 10
                // units above the box's bottom edge.
                var offsetX = (connectorIndex + 1)*connectorRectangle.Model.Width/(connectors.Length + 1);
                var offsetY = connectorRectangle.Model.Height - 10;
                connectionPoint.Offset = new NSizeF(offsetX, offsetY);
                connectionPoint.Type = connector.PortType;
                // CanConnect refuses a plug on any port whose name does not start with
                // "Connector", so the name returned here decides which connector ports accept
                // plugs.
                connectionPoint.Name = GetPortName(connector.ConnectorType, connectorIndex);
                shape.Ports.AddChild(connectionPoint);

                NTextShape connectorNameLabel = new NTextShape
                    (connector.Name, 0f, 0f, 85f, 20f);
                connectorNameLabel.Protection = new NAbilities((AbilitiesMask)0x409);
                connectorNameLabel.Style.TextStyle = new
                    NTextStyle(new Font(new FontFamily("Arial"), 12f, FontStyle.Bold),
                               Color.Black);
                connectorNameLabel.Style.TextStyle.StringFormatStyle.HorzAlign =
                    HorzAlign.Center;
                connectorNameLabel.Style.TextStyle.StringFormatStyle.VertAlign =
                    VertAlign.Bottom;
                // The quarter-turn transform makes the label read vertically, 6 units left of its
                // port, with its y position derived from RackHeight plus the box height minus 10.
                connectorNameLabel.Transform =
                    new NMatrix2DF(0f, -1f, 1f, 0f,
                                   connectionPoint.Offset.Width - 6f,
                                   RackHeight + connectorRectangle.Model.Height - 10);
                shape.Shapes.AddChild(connectorNameLabel);
            }

            return shape;
        }

        /// <summary>
        /// Converts each wrapper connector to a Connector and sorts by Order; OrderBy is stable, so
        /// connectors with equal Order keep the wrapper's sequence.
        /// </summary>
        protected Connector[] GetConnectors() => DeviceBaseWrapper.GetConnectors()
            .Select(item => new Connector(item.Name, item.Order, (ConnectorType)item.ConnectorType))
            .OrderBy(connector => connector.Order)
            .ToArray();
        #endregion

        #region Helper methods

        private static void DrawDisconnectedSignal(NGroup group)
        {
            // Does nothing for a group that has no child list or is not in a document; inside,
            // history is paused so the recoloring is not recorded.
            if (group.Shapes != null && group.Document != null)
            {
                group.Document.HistoryService.Pause();

                NRectangleShape shadow = group.Shapes.GetChildByName("Shadow") as NRectangleShape;
                NRectangleShape stripe = group.Shapes.GetChildByName("Stripe") as NRectangleShape;

                // A non-color fill is replaced with a red color fill, and an existing color fill
                // is changed only if it is not already red.
                if (shadow.Style.FillStyle as NColorFillStyle == null)
                {
                    shadow.Style.FillStyle = new NColorFillStyle(Color.Red);
                }
                else if ((shadow.Style.FillStyle as NColorFillStyle).Color != Color.Red)
                {
                    (shadow.Style.FillStyle as NColorFillStyle).Color = Color.Red;
                }

                if (stripe.Style.FillStyle as NColorFillStyle == null)
                {
                    stripe.Style.FillStyle = new NColorFillStyle(Color.Red);
                }
                else if ((stripe.Style.FillStyle as NColorFillStyle).Color != Color.Red)
                {
                    (stripe.Style.FillStyle as NColorFillStyle).Color = Color.Red;
                }

                group.Document.HistoryService.Resume();
            }
        }

        private static void RemoveDisconnectedSignal(NGroup group)
        {
            // Mirrors DrawDisconnectedSignal with the same checks, returning both shapes to the
            // transparent fill that CreateNewShape gives them.
            if (group.Shapes != null && group.Document != null)
            {
                group.Document.HistoryService.Pause();

                NRectangleShape shadow = group.Shapes.GetChildByName("Shadow") as NRectangleShape;
                NRectangleShape stripe = group.Shapes.GetChildByName("Stripe") as NRectangleShape;

                if (shadow.Style.FillStyle as NColorFillStyle == null)
                {
                    shadow.Style.FillStyle = new NColorFillStyle(Color.Transparent);
                }
                else if ((shadow.Style.FillStyle as NColorFillStyle).Color != Color.Transparent)
                {
                    (shadow.Style.FillStyle as NColorFillStyle).Color = Color.Transparent;
                }

                if (stripe.Style.FillStyle as NColorFillStyle == null)
                {
                    stripe.Style.FillStyle = new NColorFillStyle(Color.Transparent);
                }
                else if ((stripe.Style.FillStyle as NColorFillStyle).Color != Color.Transparent)
                {
                    (stripe.Style.FillStyle as NColorFillStyle).Color = Color.Transparent;
                }

                group.Document.HistoryService.Resume();
            }
        }

        private NTextShape GetModuleNameLabel()
        {
            // Returns the first direct child named DeviceTypeNameWithSlot (the diagonal label), or
            // null if there is none.
            foreach (NShape shape in (Shape as NGroup).Shapes)
            {
                if (shape.Name == "DeviceTypeNameWithSlot")
                {
                    return shape as NTextShape;
                }
            }

            return null;
        }

        #endregion
    }
}
