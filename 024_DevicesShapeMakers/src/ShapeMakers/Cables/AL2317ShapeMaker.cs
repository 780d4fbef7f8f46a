/*
 * A cable shape maker that allows a connection only when its wrapper agrees to connect to the
 * element owning the port.
 */
using System;
using Nevron.Diagram;
using DevicesShapeMakers.ShapeMakers.Connectors;
using DevicesShapeMakers.ShapeMakers.DevicesBase;
using DevicesShapeMakers.Wrappers;

namespace DevicesShapeMakers.ShapeMakers.Cables
{
	public class AL2317ShapeMaker : CableShapeMaker
	{
		public AL2317ShapeMaker(IDeviceBaseWrapper deviceBaseWrapper) : base(deviceBaseWrapper)
		{
		}

		public override bool CanConnect(InwardConnector portBeingConnected, OutwardConnector externalPort)
		{
			IDeviceBaseWrapper deviceBeingConnected = portBeingConnected.ParentWrapper;
			// The port's grandparent node supplies the id, and the port's own wrapper is passed as
			// the alternative.
			Guid uniqueId = ((portBeingConnected.Port as NDiagramNode).ParentNode.ParentNode as Nevron.Dom.INUniquelyIdentifiable).UniqueId;
			return DeviceBaseWrapper.CanConnectTo(uniqueId, deviceBeingConnected);
		}
	}
}
