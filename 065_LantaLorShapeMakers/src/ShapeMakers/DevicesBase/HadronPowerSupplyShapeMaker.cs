/*
 * Adds a connector panel below a module shape built by the module base maker, with one port and
 * one right-aligned name label for each connector. The panel and labels take their positions from
 * ShapeHelper's rack height and slot width, so changing those values moves them too.
 */
using System.Drawing;
using LantaLor.ShapeMakers.Helper;
using DevicesShapeMakers.Connectors;
using DevicesShapeMakers.ShapeMakers.DevicesBase;
using DevicesShapeMakers.Wrappers;
using Nevron;
using Nevron.Diagram;
using Nevron.GraphicsCore;

namespace LantaLor.ShapeMakers.ShapeMakers.DevicesBase
{
	public class HadronPowerSupplyShapeMaker : HadronModuleShapeMaker
	{
		public HadronPowerSupplyShapeMaker(IModuleBaseWrapper baseWrapper) : base(baseWrapper)
		{
		}

		#region CreateConnectors

		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope", Justification = "This rule does not apply here.")]
		protected override NGroup CreateConnectors(NGroup shape)
		{
			Connector[] connectors = GetConnectors();
			// An empty connector list adds no panel at all, and the group is returned untouched.
			if (connectors.Length <= 0)
				return shape;

			Color borderColor = GetBorderColor();

			// create a connector panel to indicate the connectors
			NRectangleShape connectorPanelShape = new NRectangleShape(4f, ShapeHelper.HadronRackHeight + 5f, ShapeHelper.HadronSlotSize.Width - 6f, 80f);
			connectorPanelShape.Protection = new NAbilities((AbilitiesMask)1033);
			connectorPanelShape.Style.FillStyle = new NColorFillStyle(Color.White);
			connectorPanelShape.Style.StrokeStyle = new NStrokeStyle(2.5f, borderColor);
			connectorPanelShape.Style.StrokeStyle.Pattern = (LinePattern)0xFF00;
			connectorPanelShape.Name = "Connectors";

			shape.Shapes.AddChild(connectorPanelShape);
			// Ports are created on the panel, not the group, so connector ports are anchored to
			// and listed under the panel.
			connectorPanelShape.CreateShapeElements(ShapeElementsMask.Ports);

			for (int i = 0; i < connectors.Length; i++)
			{
				Connector connector = connectors[i];
				NPointPort connectorPort = new NPointPort(PointIndexMode.Number, 0);
				connectorPort.AnchorUniqueId = connectorPanelShape.UniqueId;

				// A connector named exactly In sits 25 below the panel top; every other connector
				// shares the position 55 below it. On the 64 by 80 panel these are (49, 25) and
				// (49, 55).
				if (connector.Name == "In")
				{
					connectorPort.Offset = new NSizeF(connectorPanelShape.Width - 15f, connectorPanelShape.Height - 55f);
				}
				else
				{
					connectorPort.Offset = new NSizeF(connectorPanelShape.Width - 15, connectorPanelShape.Height - 25);
				}

				connectorPort.Type = connector.PortType;
				// The port name comes from the connector type and the connector's position in the
				// list.
				connectorPort.Name = GetPortName(connector.ConnectorType, i);
				connectorPanelShape.Ports.AddChild(connectorPort);

				NTextShape connectorNameShape = new NTextShape(connector.Name, 0f, 0f, 85f, 20f);
				connectorNameShape.Protection = new NAbilities((AbilitiesMask)1033);
				connectorNameShape.Style.TextStyle = new NTextStyle(new Font(new FontFamily("Arial"), 12f, FontStyle.Bold),
																Color.Black);
				connectorNameShape.Style.TextStyle.StringFormatStyle.HorzAlign = HorzAlign.Right;
				connectorNameShape.Style.TextStyle.StringFormatStyle.VertAlign = VertAlign.Bottom;

				// Port offsets are panel-relative, so the rack height is added to reach group
				// coordinates, and the 85-unit shift right-aligns the label just left of the port;
				// for In this gives (-36, 486).
				connectorNameShape.Transform = new NMatrix2DF(connectorPort.Offset.Width - 85, connectorPort.Offset.Height + ShapeHelper.HadronRackHeight - 4);
				shape.Shapes.AddChild(connectorNameShape);

			}

			return shape;
		}

		#endregion
	}
}
