// Stands in for the host framework's ETCNotification: finds the EtherCAT master (a device of type 64) above a slave in the project.
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorEthercat
{
	public static class ETCNotification
	{
		public const int MasterDeviceType = 64;

		public static IMetaObject GetMaster(int nProjectHandle, Guid objectGuid)
		{
			IObjectManager objectManager = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
			for (Guid guid = objectGuid; guid != Guid.Empty && objectManager.ExistsObject(nProjectHandle, guid); )
			{
				IMetaObject metaObject = objectManager.GetObjectToRead(nProjectHandle, guid);
				IDeviceObject device = metaObject.Object as IDeviceObject;
				if (device != null && device.DeviceIdentification != null && device.DeviceIdentification.Type == MasterDeviceType)
					return metaObject;
				guid = metaObject.ParentObjectGuid;
			}
			return null;
		}
	}
}
