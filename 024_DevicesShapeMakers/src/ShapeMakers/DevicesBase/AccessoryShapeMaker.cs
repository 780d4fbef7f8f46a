/*
 * Device shape maker for accessories: it keeps all base behavior except that it offers no outward
 * connector, so nothing can be linked from it.
 */
using System.Diagnostics.CodeAnalysis;
using DevicesShapeMakers.Connectors;
using DevicesShapeMakers.Wrappers;
using Nevron.Diagram;
using Nevron.GraphicsCore;
using DevicesShapeMakers.ShapeMakers.Connectors;

namespace DevicesShapeMakers.ShapeMakers.DevicesBase
{
	public class AccessoryShapeMaker : DeviceShapeMaker
	{
		public AccessoryShapeMaker(IDeviceBaseWrapper deviceBaseWrapper)
			: base(deviceBaseWrapper)
		{

		}

		public override OutwardConnector OutwardConnector => null;
	}
}
