// Stands in for the host framework's device manager: the system instance of IDeviceManager; the stand-in updates no devices, so it raises DeviceUpdated only when asked to, and finds the PLC of an object by walking up to its topmost device.
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.DeviceObject
{
	[SystemInterface("PELTELOR.ElreVia.DeviceObject.IDeviceManager")]
	public class HostDeviceManager : IDeviceManager10
	{
		public event DeviceEventHandler DeviceUpdated;

		public void RaiseDeviceUpdated(DeviceEventArgs e)
		{
			DeviceUpdated?.Invoke(this, e);
		}

		/// <summary>
		/// The topmost device above the object (the object itself included), or null when none is a device.
		/// </summary>
		public IMetaObjectStub GetPlcDevice(int nProjectHandle, Guid objectGuid)
		{
			IObjectManager objectManager = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
			IMetaObjectStub plc = null;
			for (Guid guid = objectGuid; guid != Guid.Empty; )
			{
				IMetaObjectStub stub = objectManager.GetMetaObjectStub(nProjectHandle, guid);
				if (typeof(IDeviceObject).IsAssignableFrom(stub.ObjectType))
					plc = stub;
				guid = stub.ParentObjectGuid;
			}
			return plc;
		}
	}
}
