// Stands in for the host framework's device property: the property of a device object's meta object that names the device it is.
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.DeviceObject
{
	[TypeGuid("{5C1E43B0-8D0A-4E6B-9A53-2F7C1D4E8B61}")]
	public class HostDeviceProperty : GenericObject2, IDeviceProperty
	{
		private readonly IDeviceObject _device;

		public HostDeviceProperty(IDeviceObject device)
		{
			_device = device;
		}

		/// <summary>
		/// The identification the device object holds now.
		/// </summary>
		public IDeviceIdentification DeviceIdentification => _device.DeviceIdentification;
	}
}
