/*
 * Module maker for the NX4000 that, when the module has connectors, adds a dashed box below the
 * rack area holding one port and one bold label per connector. Ports are named by GetPortName, so
 * CableConnectors and cable restoring can find them through the box's "Connectors" name and number
 * them.
 */
using System;
using System.Drawing;
using System.Diagnostics.CodeAnalysis;
using DevicesShapeMakers.Connectors;
using DevicesShapeMakers.ShapeMakers.DevicesBase;
using DevicesShapeMakers.Wrappers;
using Nevron;
using Nevron.Diagram;
using Nevron.GraphicsCore;

namespace DevicesShapeMakers.ShapeMakers.Modules
{
	public class NX4000ShapeMaker : ModuleShapeMaker
	{
		public NX4000ShapeMaker(IModuleBaseWrapper baseWrapper)
			: base(baseWrapper)
		{

		}

		[SuppressMessage("Microsoft.Reliability",
			"CA2000:DisposeObjectsBeforeLosingScope",
			Justification = "This rule does not apply here.")]
		protected override NGroup CreateConnectors(NGroup shape)
		{
			Connector[] connectors = this.GetConnectors();
			if (connectors != null)
			{
				// The box starts 5 below RackHeight and spans the module's slots less 3 on each
				// side, 80 high; with RackHeight 310 its top is at 315.
				NRectangleShape innerRectangle = new NRectangleShape(3, RackHeight + 5, (SlotSize.Width * Slots) - 6, 80)
				{
					Protection = new NAbilities(AbilitiesMask.Select | AbilitiesMask.Print | AbilitiesMask.InplaceEdit),
					Style =
					{
						FillStyle = new NColorFillStyle(Color.White),
						StrokeStyle = new NStrokeStyle(2.5f, this.GetBorderColor()){Pattern = LinePattern.Dash}
					},
					Name = "Connectors"
				};

				shape.Shapes.AddChild(innerRectangle);
				innerRectangle.CreateShapeElements(ShapeElementsMask.Ports);

				for (int i = 0; i < connectors.Length; i++)
				{
					Connector connector = connectors[i];

					NPointPort port = new NPointPort(PointIndexMode.None, 0)
					{
						AnchorUniqueId = innerRectangle.UniqueId
					};

					// Within the 80-high box, the connector named "In" sits 25 below the top and
					// any other connector sits 55 below, both 15 in from the right edge.
					if (connector.Name == "In")
					{
						port.Offset = new NSizeF(innerRectangle.Width - 15, innerRectangle.Height - 55);
					}
					else
					{
						port.Offset = new NSizeF(innerRectangle.Width - 15, innerRectangle.Height - 25);
					}

					port.Type = connector.PortType;
					// Port names carry i + 1, so cable code reads each connector's 1-based
					// position back from the name.
					port.Name = GetPortName(connector.ConnectorType, i);
					innerRectangle.Ports.AddChild(port);

					// The 85-wide label ends at the port's x offset, so it sits just left of the
					// port; its y is the port offset plus RackHeight less 4, giving 25 + 310 - 4 =
					// 331 for "In".
					NTextShape txt = new NTextShape(connector.Name, 0, 0, 85, 20)
					{
						Protection = new NAbilities(AbilitiesMask.Select | AbilitiesMask.Print | AbilitiesMask.InplaceEdit),
						Style =
						{
							TextStyle = new NTextStyle(new Font(new FontFamily("Arial"), 12f, FontStyle.Bold), Color.Black)
							{
								StringFormatStyle = { HorzAlign = HorzAlign.Center, VertAlign = VertAlign.Center }
							}
						},
						Transform = new NMatrix2DF(port.Offset.Width - 85, port.Offset.Height + RackHeight - 4)
					};

					shape.Shapes.AddChild(txt);
				}
			}

			return shape;
		}
	}
}
