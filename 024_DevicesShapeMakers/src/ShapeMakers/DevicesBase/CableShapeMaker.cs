/*
 * Builds and wires the diagram shape for a cable: a routable polyline connector whose start and
 * end plugs attach to numbered "Connector:" ports on device shapes. CanConnect adds cable rules on
 * top of the base checks. Connect and Disconnect report each plug change to the cable wrapper.
 * RestoreConnections rebuilds both ends from the device guids and port numbers that the wrapper
 * stores. Formatting is applied when a shape is created and can be applied again on demand, so a
 * loaded shape can be restyled.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Globalization;
using System.Linq;
using DevicesShapeMakers.Connectors;
using DevicesShapeMakers.Wrappers;
using Nevron.Diagram;
using Nevron.GraphicsCore;
using DevicesShapeMakers.ShapeMakers.Connectors;

namespace DevicesShapeMakers.ShapeMakers.DevicesBase
{
	public class CableShapeMaker : DeviceShapeMaker
	{
		public CableShapeMaker(IDeviceBaseWrapper deviceBaseWrapper)
			: base(deviceBaseWrapper)
		{

		}

		/// <summary>
		/// Narrows the base wrapper; the constructor accepts any IDeviceBaseWrapper, so this cast
		/// throws if the wrapper given is not a cable wrapper.
		/// </summary>
		public ICableBaseWrapper DeviceBaseWrapper => (ICableBaseWrapper)base.DeviceBaseWrapper;

		/// <summary>
		/// The start plug is the side a cable offers when it is linked outward.
		/// </summary>
		public override OutwardConnector OutwardConnector => new OutwardConnector(this, this.Shape.StartPlug);

		public sealed override NShape CreateNewShape()
		{
			// Four points trace an open bracket one slot wide and one slot high: from the top
			// right across to the origin, down, and back across to the bottom right.
			NRoutableConnector shape = new NRoutableConnector(RoutableConnectorType.DynamicPolyline, new NPointF[]
			{
				new NPointF(SlotSize.Width, 0f),
				new NPointF(0f, 0f),
				new NPointF(0f, SlotSize.Height),
				new NPointF(SlotSize.Width, SlotSize.Height)
			});

			this.ApplyShapeFormatting(shape);
			return shape;
		}

		public override bool CanConnect(InwardConnector portBeingConnected, OutwardConnector externalPort)
		{
			if (base.CanConnect(portBeingConnected, externalPort))
			{
				// A cable end may only go onto ports whose names start with "Connector:", the
				// prefix GetPortName writes; a null port skips this test.
				if (portBeingConnected.Port != null && !portBeingConnected.Port.Name.StartsWith("Connector:", StringComparison.Ordinal))
				{
					return false;
				}

				NShape connectorShape = this.Shape;
				NPlug externalPlug = externalPort.Plug;
				if (externalPlug != null && !externalPort.IgnorePlug)
				{
					// If the external side is a start plug, the plug compared is this cable's end
					// plug, and the other way round; a match with the target port would put both
					// ends of the cable on the same port.
					NPlug connectedPlug = externalPlug is NStartPlug ? connectorShape.EndPlug : connectorShape.StartPlug;

					if (connectedPlug.InwardPort != null && connectedPlug.InwardPort.UniqueId == portBeingConnected.Port.UniqueId)
					{
						return false;
					}
				}

				// A port that already holds plugs accepts only a plug of this cable, so a port
				// holding another cable's plug is refused, while an empty port is allowed.
				NNodeList connectedPoints = portBeingConnected.Port.ConnectedPoints;
				bool isConnected = connectedPoints != null && connectedPoints.Count > 0;
				bool canConnect = false;
				if (isConnected)
				{
					Guid startPlugGuid = this.Shape.StartPlug.UniqueId;
					Guid endPlugGuid = this.Shape.EndPlug.UniqueId;

					foreach (NPlug plug in portBeingConnected.Port.ConnectedPoints)
					{
						if (plug.UniqueId.Equals(startPlugGuid) || plug.UniqueId.Equals(endPlugGuid))
						{
							canConnect = true;
							break;
						}
					}
				}

				return !isConnected || canConnect;
			}

			return false;
		}

		public void Connect(NConnectionPoint inPort, IDeviceBaseWrapper deviceBaseWrapper, byte modulePortNum)
		{
			// The wrapper gets only a flag for whether the plug is the end plug, along with the
			// device and the port number.
			this.DeviceBaseWrapper.Connect(inPort is NEndPlug, deviceBaseWrapper, modulePortNum);
		}

		public void Disconnect(NConnectionPoint inPort)
		{
			this.DeviceBaseWrapper.Disconnect(inPort is NEndPlug);
		}

		public override void RestoreConnections(FindShapeByUniqueId findShape)
		{
			// True restores the start plug from the From device fields, false restores the end
			// plug from the To fields.
			this.RestoreConnection(findShape, true);
			this.RestoreConnection(findShape, false);
		}

		public static int GetPortNumber(NPort port)
		{
			return GetPortNumber(port.Name);
		}

		public static int GetPortNumber(string portName)
		{
			// Reads the number after the first '_'; index 2 passed to GetPortName yields the
			// suffix _3, which is read back here as 3.
			return int.Parse(portName.Split('_')[1], NumberStyles.Integer, CultureInfo.InvariantCulture);
		}

		public void ApplyShapeFormatting()
		{
			this.ApplyShapeFormatting(this.Shape as NRoutableConnector);
		}

		[SuppressMessage("Microsoft.Reliability",
			"CA2000:DisposeObjectsBeforeLosingScope",
			Justification = "This rule does not apply here.")]
		private void ApplyShapeFormatting(NRoutableConnector shape)
		{
			shape.RerouteAutomatically = RerouteAutomatically.RerouteOnlyObstacleOverlapped;
			shape.Protection = new NAbilities(AbilitiesMask.Print | AbilitiesMask.InplaceEdit);
			shape.Name = this.Name;

			shape.Style.StartArrowheadStyle = new NArrowheadStyle(ArrowheadShape.Ball, string.Empty, new NSizeL(6, 6), new NColorFillStyle(Color.Blue), new NStrokeStyle(Color.Blue));
			shape.Style.EndArrowheadStyle = new NArrowheadStyle(ArrowheadShape.Ball, string.Empty, new NSizeL(6, 6), new NColorFillStyle(Color.Blue), new NStrokeStyle(Color.Blue));

			shape.Style.StrokeStyle = new NStrokeStyle(2f, Color.Blue);

			// Old labels are removed first, so reformatting an existing shape does not stack
			// duplicate labels.
			shape.Labels.RemoveAllChildren();

			// Two copies of the name, placed at positions 10 and 90 along the line, mark both ends
			// of the cable.
			var label1 = new NLogicalLineLabel(this.Name, shape.UniqueId, 10, true, false);
			var label2 = new NLogicalLineLabel(this.Name, shape.UniqueId, 90, true, false);

			var textStyle = new NTextStyle { FontStyle = { EmSize = new NLength(6, NGraphicsUnit.Point) }, Offset = new NPointL(0, -5) };

			NStyle.SetTextStyle(label1, textStyle);
			NStyle.SetTextStyle(label2, textStyle);

			shape.Labels.AddChild(label1);
			shape.Labels.AddChild(label2);
		}

		private void RestoreConnection(FindShapeByUniqueId findShape, bool direction)
		{
			Guid deviceGuid = direction ? this.DeviceBaseWrapper.FromDeviceGuid : this.DeviceBaseWrapper.ToDeviceGuid;

			NShape shape = findShape(deviceGuid);
			// If the device is not in the diagram, this end stays unconnected and no error is
			// raised.
			if (shape == null)
			{
				return;
			}

			IDeviceBaseWrapper modularDevice = this.DeviceBaseWrapper.GetDeviceByShape(shape);

			// Sorting by port number lets index portNum - 1 pick the port numbered portNum when
			// numbering runs from 1 without gaps; for portNum 2 that is the second entry.
			ShapeConnector[] cableConnectors = modularDevice.DeviceShapeMaker.CableConnectors
				.OrderBy(c => GetPortNumber(c.Port)).ToArray();

			NPlug plug = direction ? this.Shape.StartPlug : this.Shape.EndPlug;
			byte portNum = direction ? this.DeviceBaseWrapper.FromDevicePort : this.DeviceBaseWrapper.ToDevicePort;

			this.Connect(plug, modularDevice, portNum);
			plug.Connect(cableConnectors[portNum - 1].Port);
		}
	}
}
