// Stands in for the host framework's device object factory: its arguments are the device type, id and version (and a module id), and
// the device gets the information of the installed description.
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.DeviceObject
{
	[TypeGuid("{84d12aa5-3225-473b-9df6-18af40889bdf}")]
	public class HostDeviceObjectFactory : HostObjectFactory<HostDeviceObject>
	{
		public HostDeviceObjectFactory() : base("Device")
		{
		}

		public override IObject Create(string[] stBatchArguments)
		{
			if (stBatchArguments.Length < 3)
				return new HostDeviceObject(null);
			IDeviceRepository repository = ComponentManager.Singleton.GetSystemInstance<IDeviceRepository>();
			int nType = int.Parse(stBatchArguments[0]);
			IDeviceIdentification deviceId = stBatchArguments.Length > 3
				? repository.CreateModuleIdentification(nType, stBatchArguments[1], stBatchArguments[2], stBatchArguments[3])
				: ((IDeviceRepository5)repository).CreateDeviceIdentification(nType, stBatchArguments[1], stBatchArguments[2]);
			return new HostDeviceObject(deviceId) { DeviceInfo = repository.GetDevice(deviceId)?.DeviceInfo };
		}
	}
}
