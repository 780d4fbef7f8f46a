// Stands in for the host framework's IStatusPageAdditionalControlFactory: the plug-ins' factories of status-page controls, found by the host by their [TypeGuid].
using System;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditor
{
	public interface IStatusPageAdditionalControlFactory
	{
		bool GetMatch(IDeviceObject deviceObject, IConnector connector);

		IStatusPageAdditionalControl GetAddtionalControl(IDeviceObject deviceObject, IConnector connector);
	}
}
