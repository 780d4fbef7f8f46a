// Stands in for the host framework's IDeviceObject.
using System;

namespace PELTELOR.ElreVia.DeviceObject
{
	public interface IDeviceObject : PELTELOR.ElreVia.Core.Objects.IObject
	{
		PELTELOR.ElreVia.Core.Device.IDeviceIdentification DeviceIdentification { get; }

		IConnectorCollection Connectors { get; }

		ICustomItemList CustomItems { get; }

		bool AllowsDirectCommunication { get; }

		ICommunicationSettings CommunicationSettings { get; }

		System.Collections.Specialized.NameValueCollection Attributes { get; }

		bool Disable { get; set; }

		IDeviceInfo DeviceInfo { get; }
	}
}
