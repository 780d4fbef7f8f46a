/*
 * Base maker that builds and queries the diagram shape for one device wrapped by an
 * IDeviceBaseWrapper. Subclasses override CreateNewShape to draw the device. ShapeConnectors,
 * CableConnectors and OutwardConnector read ports back from whichever shape Shape holds, and
 * CanConnect applies the generic link rules that subclasses extend. Name, bitmaps and background
 * come straight from the wrapper. UpdateName and RestoreConnections do nothing here and are left
 * for subclasses to override.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using CommunityToolkit.Diagnostics;
using DevicesShapeMakers.Connectors;
using DevicesShapeMakers.Wrappers;
using Nevron.Diagram;
using Nevron.GraphicsCore;
using DevicesShapeMakers.ShapeMakers.Connectors;

namespace DevicesShapeMakers.ShapeMakers.DevicesBase
{
	public class DeviceShapeMaker
	{
		private NShape shape;

		public DeviceShapeMaker(IDeviceBaseWrapper deviceBaseWrapper)
		{
			Guard.IsNotNull(deviceBaseWrapper, "deviceBaseWrapper");

			this.DeviceBaseWrapper = deviceBaseWrapper;
		}

		public string Name => this.DeviceBaseWrapper.Name;

		public IDeviceBaseWrapper DeviceBaseWrapper { get; }

		public NShape Shape
		{
			// Until a shape is assigned, each read calls CreateNewShape and returns a fresh shape
			// without storing it, so the result must be assigned to Shape to keep a single shape.
			get => this.shape == null ? this.CreateNewShape() : this.shape;
			set => this.shape = value;
		}

		public static readonly NSizeF SlotSize = new NSizeF(47, 298);
		public static readonly float RackHeight = 310;

		public Bitmap DeviceBitmap => this.DeviceBaseWrapper.DeviceBitmap;

		public virtual OutwardConnector OutwardConnector
		{
			get
			{
				// A shape without ports offers its first plug that is not yet attached to an
				// inward port, or null when every plug is attached or there are no plugs.
				if (this.Shape.Ports == null)
				{
					if (this.Shape.Plugs != null)
					{
						foreach (NPlug plug in this.Shape.Plugs)
						{
							if (plug.InwardPort == null)
							{
								return new OutwardConnector(this, plug);
							}
						}
					}

					return null;
				}

				this.Shape.Ports.DefaultOutwardPortUniqueId = Guid.Empty;
				NPort port = this.Shape.Ports.DefaultOutwardPort;
				return port == null ? null : new OutwardConnector(this, port);
			}
		}

		public virtual IEnumerable<ShapeConnector> ShapeConnectors
		{
			get
			{
				if (this.Shape.Ports == null)
				{
					yield break;
				}

				// Each port is wrapped by its direction: inward ports as InwardConnector, all
				// others as OutwardConnector.
				foreach (NPort port in this.Shape.Ports)
				{
					if (port.IsInward)
					{
						yield return new InwardConnector(this, port);
					}
					else
					{
						yield return new OutwardConnector(this, port);
					}
				}

				// Ports on the child rectangle named "Connectors" inside the child collection
				// "Shapes" come after the shape's own ports; NX4000ShapeMaker places its connector
				// ports there.
				NRectangleShape connectorsShape = (NRectangleShape)((NShapeCollection)((NAggregateModel)this.Shape).GetChildByName("Shapes")).GetChildByName("Connectors");
				if (connectorsShape != null)
				{
					foreach (NPort port in connectorsShape.Ports)
					{
						if (port.IsInward)
						{
							yield return new InwardConnector(this, port);
						}
						else
						{
							yield return new OutwardConnector(this, port);
						}
					}
				}

			}
		}

		public IEnumerable<ShapeConnector> CableConnectors
		{
			get
			{
				foreach (ShapeConnector connector in this.ShapeConnectors)
				{
					// Only ports carrying the "Connector:" prefix from GetPortName count as cable
					// connectors.
					if (connector.Port.Name.StartsWith("Connector:", StringComparison.Ordinal))
					{
						yield return connector;
					}
				}
			}
		}

		protected static string GetPortName(DevicesShapeMakers.Connectors.ConnectorType connectorType, int index)
		{
			// Port numbers are 1-based: index 0 gives a name ending in _1, the form
			// CableShapeMaker.GetPortNumber parses.
			return string.Format(CultureInfo.InvariantCulture, "Connector:{0}_{1}", connectorType, index + 1);
		}

		public Bitmap GetBackgroundImage()
		{
			return this.DeviceBaseWrapper.GetBackgroundImage();
		}

		public virtual NShape CreateNewShape()
		{
			NGroup shape = new NGroup
			{
				Protection = new NAbilities(AbilitiesMask.InplaceEdit | AbilitiesMask.ChangeAspectRatio | AbilitiesMask.Ungroup),
				Name = this.Name,
				RouteObstacleType = RouteObstacleType.Shape
			};

			return shape;
		}

		public virtual bool CanConnect(InwardConnector portBeingConnected, OutwardConnector externalPort)
		{
			if (externalPort == null || portBeingConnected == null)
			{
				return false;
			}

			// A device may not connect to itself.
			if (externalPort != null && portBeingConnected.Parent.Equals(externalPort.Parent))
			{
				return false;
			}


			// A port that already has outward ports attached is treated as taken.
			if (portBeingConnected.Port.OutwardPorts != null && portBeingConnected.Port.OutwardPorts.Count > 0)
			{
				return false;
			}

			return true;
		}

		public virtual void UpdateName()
		{
		}

		public virtual void RestoreConnections(FindShapeByUniqueId findShape)
		{
		}

		/// <summary>
		/// Reads Shape, so a maker with no assigned shape builds a new one just to report its name.
		/// </summary>
		public override string ToString()
		{
			return this.Shape.Name;
		}
	}
}
