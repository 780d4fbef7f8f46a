/*
 * Decides whether a bus expansion cable may attach, handing the decision to the cable's device
 * wrapper.
 */
using System;
using Nevron.Diagram;
using DevicesShapeMakers.ShapeMakers.Connectors;
using DevicesShapeMakers.ShapeMakers.DevicesBase;
using DevicesShapeMakers.Wrappers;

namespace DevicesShapeMakers.ShapeMakers.Cables
{
	public class BusExpansionCableShapeMaker : CableShapeMaker
	{
		public BusExpansionCableShapeMaker(IDeviceBaseWrapper deviceBaseWrapper) : base(deviceBaseWrapper)
		{
		}

		public override bool CanConnect(InwardConnector portBeingConnected, OutwardConnector externalPort)
		{
			IDeviceBaseWrapper deviceBeingConnected = portBeingConnected.ParentWrapper;
			// Two ParentNode steps up from the port reach the node whose UniqueId is handed to
			// CanConnectTo along with the port's wrapper.
			Guid uniqueId = ((portBeingConnected.Port as NDiagramNode).ParentNode.ParentNode as Nevron.Dom.INUniquelyIdentifiable).UniqueId;
			return DeviceBaseWrapper.CanConnectTo(uniqueId, deviceBeingConnected);
		}
	}
}
