/*
 * Base class for components that react to project object events. Once the platform reports that
 * all system instances exist, OnAllSystemInstancesAvailable calls the subclass's
 * RegisterObjectEvents. GetDevice resolves an object event's project handle and GUID into a device
 * object, or returns null for any other object.
 */
using System;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditorModbusSerialSlave;

namespace PELTELOR.ElreVia.DeviceEditor.Util
{
    public abstract class DeviceObjectManager : PELTELOR.ElreVia.Core.Components.ISystemInstanceRequiresInitialization
    {
        protected abstract void RegisterObjectEvents();
		#region ISystemInstanceRequiresInitialization Members

        public void OnAllSystemInstancesAvailable()
        {
            RegisterObjectEvents();
        }

        #endregion


        public static PELTELOR.ElreVia.DeviceObject.IDeviceObject GetDevice(ObjectEventArgs e)
        {
            IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);

            // The stub's type is checked first, so objects that are not devices are never loaded.
            // The loaded object's runtime type is then checked again before the cast.
            if (typeof(IDeviceObject).IsAssignableFrom(stub.ObjectType))
            {
                IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(e.ProjectHandle, e.ObjectGuid);
                if (mo != null && typeof(IDeviceObject).IsAssignableFrom(mo.Object.GetType()))
                {
                    return mo.Object as IDeviceObject;
                }
            }
            return null;
        }       
    }
}
