/*
 * Keeps CAN device configuration in step with project events. Once every system instance exists,
 * OnAllSystemInstancesAvailable subscribes handlers for compile, object change, object add, device
 * plug and device update. It also builds two device buffers, filtered by whether a device has a
 * child connector of the local CAN or the remote CAN type. Before a compile, the configuration
 * checker runs on the application and its errors become compile messages. On other events the
 * handlers refuse configuration downgrades on update, import EDS object dictionary values into
 * newly added CAN devices, and copy the root device's update-IO-in-stop flag into each CAN
 * device's host parameter.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.CANopenCommon;
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.ObjectDictionary;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.Errors;
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.Safety;
using System.Collections.Generic;
using System;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice
{
    [TypeGuid("{91676DF9-EECF-4d6c-87E3-7DC6D29052DC}")]
    [SystemInterface("PELTELOR.ElreVia.DeviceEditorCANbusDevice.ICANDeviceNotification")]
    public class CANDeviceNotification : ICANDeviceNotification, ISystemInstanceRequiresInitialization
    {
        /// <summary>
        /// Created on first access of ConfigChecker and then reused for every compile check of this
        /// instance.
        /// </summary>
        private ConfigChecker _ConfigChecker = null;
        public ConfigChecker ConfigChecker 
        { 
            get 
            {
                if (this._ConfigChecker == null)
                {
                    this._ConfigChecker = new ConfigChecker();
                }

                return this._ConfigChecker;
            } 
        }

        /// <summary>
        /// The device buffers are only assigned here, so the compile and modify handlers depend on
        /// this having run first.
        /// </summary>
        public void OnAllSystemInstancesAvailable()
        {

            // register for compile event
            ((ILanguageModelManager21)APEnvironment.LanguageModelMgr).BeforeCompile += new CompileEventHandler(LanguageModelMgr_BeforeCompile);

            APEnvironment.ObjectMgr.ObjectModified += new ObjectModifiedEventHandler(OnObjectModified);
            APEnvironment.ObjectMgr.ObjectAdded += new ObjectEventHandler(OnObjectAdded);
            APEnvironment.DeviceMgr.DevicePlugged += new DeviceEventHandler(DeviceMgr_DevicePlugged);

            CANDeviceBuffer = APEnvironment.DeviceMgr.CreateDeviceBuffer(IsCANDevice);
            CANRemoteDeviceBuffer = APEnvironment.DeviceMgr.CreateDeviceBuffer(IsCANRemoteDevice);


            APEnvironment.DeviceMgr.DeviceUpdating += new DeviceCancelEventHandler(OnDeviceUpdating);
        }
        
        /// <summary>
        /// Checks run only when at least one CAN device is buffered and the event names an
        /// application. The project handle stays -1 when no primary project is open.
        /// </summary>
        void LanguageModelMgr_BeforeCompile(object sender, CompileEventArgs e)
        {
            int iProjectHandle = -1;

            if (APEnvironment.Engine.Projects.PrimaryProject != null)
            {
                iProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            }

            // only check for master node
            // find all master devices in current application
            if (this.CANDeviceBuffer.DeviceGuids.Count > 0 && e.ApplicationGuid != Guid.Empty)
            {
                IList<ICANError> errors = this.ConfigChecker.CheckApplication(iProjectHandle, e.ApplicationGuid);
                
                foreach (ICANError error in errors)
                {
                    // Errors become compile messages only when the event arguments are
                    // BeforeCompileEventArgs. Otherwise they are computed and dropped, but the
                    // safety-tool check below still runs.
                    if(e as BeforeCompileEventArgs != null)
                    {
                        (e as BeforeCompileEventArgs).AddMessage(error);
                    }
                }
                // check also for safety tools events
                CANopenSafetyEvents.BeforeCompile(this.CANDeviceBuffer.DeviceGuids, iProjectHandle, e.ApplicationGuid);
                
            }
        }

        /// <summary>
        /// read/write access to the can remote device list. Should be used when additional info, which is not saved in object manager, is needed.
        /// </summary>
        public IDeviceManagerBuffer CANRemoteDeviceBuffer { get; private set; }

        /// <summary>
        /// read/write access to the can device list. Should be used when additional info, which is not saved in object manager, is needed.
        /// </summary>
        public IDeviceManagerBuffer CANDeviceBuffer { get; private set; }

        /// <summary>
        /// Vetoes a device update that would lose the CAN configuration version. A temporary device
        /// object is built from the new identification, with firmware version "0", so the default
        /// configuration version for that device is used. Example: if the current device has a
        /// config version and the new type has none, the update is cancelled with the
        /// ConfigDowngrade message. The update is allowed in every other combination, including a
        /// lower non-null version.
        /// </summary>
        private void OnDeviceUpdating(object sender, DeviceCancelEventArgs e)
        {
            // Devices that are not CANopen devices are never vetoed.
            if (!ConfigHelper.IsCANOpenDevice(e.ProjectHandle, e.ObjectGuid))
            {
                return;
            }

            IObjectFactory factory = APEnvironment.CreateDeviceObjectFactory();

            Version newVersion = ConfigVersionManager.GetConfigVersion((IDeviceObject)factory.Create(
                                                         e.DeviceIdentification.Type.ToString(),
                                                         e.DeviceIdentification.Id,
                                                         e.DeviceIdentification.Version,
                                                         "",
                                                         "0" /*use 0 as firmwareversion. when version is 0 -> default version for this device*/,
                                                         e.ProjectHandle.ToString(),
                                                         Guid.Empty.ToString()));
            Version oldVersion = ConfigVersionManager.GetConfigVersion(DeviceObjectHelper.GetDeviceObject(
                                                            APEnvironment.ObjectMgr.GetObjectToRead(e.ProjectHandle, e.ObjectGuid)));

            if (newVersion == null && oldVersion != null)
            {
                e.Cancel(new Exception(Strings.ConfigDowngrade));
            }
        }

        /// <summary>
        /// A plugged device gets the same treatment as an added object. The synthetic event carries
        /// no pasted object, so it is not skipped as a paste.
        /// </summary>
        private void DeviceMgr_DevicePlugged(object sender, DeviceEventArgs e)
        {
            ObjectEventArgs args = new ObjectAddedEventArgs(e.ProjectHandle, e.ObjectGuid, -1, null);
            OnObjectAdded(sender, args);
        }

        /// <summary>
        /// for behaviour when adding new device
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnObjectAdded(object sender, ObjectEventArgs e)
        {
            try
            {
                ObjectAddedEventArgs addEvent = e as ObjectAddedEventArgs;
                if(addEvent != null && addEvent.PastedObject != null)
                {
                    return;
                }

                // check if device is CAN device
                if (this.GetDeviceType(e.ProjectHandle, e.ObjectGuid) == CANConstants.CAN_LOCALDEVICE_MODULETYPE &&
                    addEvent != null)
                {
                    IMetaObject device = APEnvironment.ObjectMgr.GetObjectToRead(addEvent.ProjectHandle ,
                                                                                 addEvent.ObjectGuid);
                    if (device != null)
                    {
                        // Changes are written into a clone, and CommitOnChange gets both the read
                        // copy and the clone to compare.
                        IDeviceObject cloneDevice = DeviceObjectHelper.GetDeviceObject(device.Clone() as IMetaObject);
                        IDeviceObject readDevice = DeviceObjectHelper.GetDeviceObject(device);

                        Version version = ConfigVersionManager.GetConfigVersion(readDevice);

                        // only overtake eds, if eds ist already used in configuration
                        if (version != null && version >= new Version(3, 5, 4, 0))
                        {
                            IConnector connector = ConfigHelper.GetCANDeviceConnector(cloneDevice);

                            // initialize parameter set
                            CANSlaveParameter pSet = new CANSlaveParameter(null);
                            // The parameter set is filled from the connector's current config
                            // before the EDS dictionary writes over it, so values not in the
                            // dictionary stay as read.
                            pSet.ReadConfig(connector);

                            // write over od values
                            EDSImport edsImport = new EDSImport(cloneDevice);
                            List<string> dummy;
                            edsImport.GetObjectDictionary(out dummy).SaveToConfig(pSet, connector);

                            // commit
                            DeviceObjectHelper.CommitOnChange(readDevice, cloneDevice);
                        }
                    }
                }
            }
            // prevent crash in device maneger if exception is thrown
            catch
            {
            }
        }

        /// <summary>
        /// Returns the type from the first device property that has an identification, or the
        /// module type from the first explicit-connector property, whichever comes first. It
        /// returns -1 for non-device objects, objects with neither property, or when any call
        /// throws.
        /// </summary>
        private int GetDeviceType(int iProjectHandle, Guid ObjectGuid)
        {
            try
            {
                IMetaObjectStub device = APEnvironment.ObjectMgr.GetMetaObjectStub(iProjectHandle, ObjectGuid);

                if (typeof(IDeviceObject).IsAssignableFrom(device.ObjectType))
                {
                    foreach (IObjectProperty property in device.Properties)
                    {
                        if (property is IDeviceProperty)
                        {
                            IDeviceProperty deviceProperty = property as IDeviceProperty;

                            if (deviceProperty.DeviceIdentification != null)
                            {
                                return deviceProperty.DeviceIdentification.Type;
                            }
                        }
                        if (property is IExplicitConProperty)
                        {
                            return (property as IExplicitConProperty).ModuleType;
                        }
                    }
                }
            }
            catch
            {
            }
            return -1;
        }

        /// <summary>
        /// Filter for the remote CAN device buffer: true when the device offers at least one child
        /// connector of the remote CAN type.
        /// </summary>
        public bool IsCANRemoteDevice(IDeviceManagerInfo deviceInfo)
        {
            return deviceInfo.FindConnectors(CANConstants.CAN_REMOTE_DEVICE, ConnectorRole.Child).Count > 0;
        }

        /// <summary>
        /// Filter for the local CAN device buffer; it uses the same connector test with the local
        /// module type.
        /// </summary>
        private bool IsCANDevice(IDeviceManagerInfo deviceInfo)
        {
            return deviceInfo.FindConnectors(CANConstants.CAN_LOCALDEVICE_MODULETYPE, ConnectorRole.Child).Count > 0;
        }


        /// <summary>
        /// when DC03 (Update IO in Stop) changed also update it in config
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnObjectModified(object sender, ObjectModifiedEventArgs e)
        {
            IMetaObject oMetaObject = null;
            try
            {
                int iProjectHandle = 0;
                if (APEnvironment.Engine.Projects.PrimaryProject != null)
                {
                    iProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
                }
                else
                {
                    return;
                }
                if (iProjectHandle == e.ProjectHandle)
                {
                    // Returning when nothing is buffered avoids a stub lookup for every
                    // modification in projects without CAN devices.
                    ICollection<Guid> deviceGuids = this.CANDeviceBuffer.DeviceGuids;
                    if (deviceGuids.Count > 0)
                    {
                        IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(iProjectHandle, e.ObjectGuid);

                        // Only root objects are handled, since a changed flag lives on the
                        // top-level device that owns the CAN devices.
                        if (stub == null || !stub.ParentObjectGuid.Equals(Guid.Empty))
                        {
                            return;
                        }

                        bool bChanges = false;
                        // Each pass of the count-based loop calls MoveNext exactly once, so the
                        // enumerator stays in step with the index.
                        IEnumerator<Guid> enumerator = deviceGuids.GetEnumerator();
                        for (int i = 0; i < deviceGuids.Count; i++)
                        {
                            IDeviceObject4 deviceObject = null;
                            IParameter4 parameter = null;
                            bool crcEnabled = false;

                            enumerator.MoveNext();
                            stub = APEnvironment.ObjectMgr.GetMetaObjectStub(iProjectHandle, enumerator.Current);
                            // Climbs parent links until the stub with an empty parent, which is
                            // the root device of this CAN device.
                            while (!stub.ParentObjectGuid.Equals(Guid.Empty))
                            {
                                stub = APEnvironment.ObjectMgr.GetMetaObjectStub(iProjectHandle, stub.ParentObjectGuid);
                            }
                            if (stub.ObjectGuid.Equals(e.ObjectGuid))
                            {
                                deviceObject = DeviceObjectHelper.GetDeviceObject(
                                    APEnvironment.ObjectMgr.GetObjectToRead(iProjectHandle, stub.ObjectGuid)) as IDeviceObject4;

                                if (deviceObject != null)
                                {
                                    IDriverInfo4 driverInfo = deviceObject.DriverInfo as IDriverInfo4;
                                    if (driverInfo != null)
                                    {
                                        // The flag stays false when the root is not an
                                        // IDeviceObject4 or its driver info is not an
                                        // IDriverInfo4.
                                        crcEnabled = driverInfo.UpdateIOsInStop;
                                    }
                                }

                                // The CAN device is opened for reading first, so it is opened for
                                // modify only when a write is needed.
                                oMetaObject = APEnvironment.ObjectMgr.GetObjectToRead(iProjectHandle, enumerator.Current);
                                IConnector connector = ConfigHelper.GetCANDeviceConnector(DeviceObjectHelper.GetDeviceObject(oMetaObject));
                                if (connector != null)
                                {
                                    if (connector.HostParameterSet.Contains((long)CANConstants.CAN_DEVICE_UPDATEIOWHILEINSTOP))
                                    {
                                        parameter = connector.HostParameterSet.GetParameter((long)CANConstants.CAN_DEVICE_UPDATEIOWHILEINSTOP) as IParameter4;
                                        // The negated "true" test is compared with the flag, so
                                        // this branch runs when the stored value and the flag
                                        // differ. Example: stored "FALSE" with the flag true gives
                                        // true == true, and a write follows. Stored "TRUE" with
                                        // the flag true gives false == true, and nothing is
                                        // written.
                                        if (parameter != null && !parameter.Value.ToLowerInvariant().Equals("true") == crcEnabled)
                                        {
                                            bChanges = true;
                                            try
                                            {
                                                oMetaObject = APEnvironment.ObjectMgr.GetObjectToModify(iProjectHandle, enumerator.Current);
                                            }
                                            catch
                                            {
                                                // A device that cannot be opened for modify is
                                                // skipped, and the remaining devices are still
                                                // processed.
                                                continue;
                                            }
                                            connector = ConfigHelper.GetCANDeviceConnector(DeviceObjectHelper.GetDeviceObject(oMetaObject));
                                            parameter = connector.HostParameterSet.GetParameter((long)CANConstants.CAN_DEVICE_UPDATEIOWHILEINSTOP) as IParameter4;
                                        }
                                    }
                                    else
                                    {
                                        try
                                        {
                                            oMetaObject = APEnvironment.ObjectMgr.GetObjectToModify(iProjectHandle, enumerator.Current);
                                        }
                                        catch
                                        {
                                            continue;
                                        }
                                        connector = ConfigHelper.GetCANDeviceConnector(DeviceObjectHelper.GetDeviceObject(oMetaObject));
                                        if (connector != null)
                                        {
                                            // The parameter is added as a BOOL with no access
                                            // rights and no channel. Download is enabled so the
                                            // value reaches the device.
                                            parameter = connector.HostParameterSet.AddParameter((long)CANConstants.CAN_DEVICE_UPDATEIOWHILEINSTOP,
                                                    "UpdateIoWhileInStop",
                                                     AccessRight.None, AccessRight.None,
                                                     ChannelType.None, "std:BOOL")
                                                as IParameter4;

                                            if (parameter != null)
                                            {
                                                parameter.SetDownload(true);
                                            }
                                            bChanges = true;
                                        }
                                    }

                                    if (bChanges && parameter != null)
                                    {
                                        parameter.Value = crcEnabled ? "TRUE" : "FALSE";
                                    }
                                    // Saving applies only to an object opened for modify; a
                                    // read-only copy is never written back.
                                    if (oMetaObject != null && oMetaObject.IsToModify)
                                    {
                                        APEnvironment.ObjectMgr.SetObject(oMetaObject, true, null);
                                    }
                                }
                            }
                        }
                        enumerator.Dispose();
                    }
                }
            }
            catch 
            {
                // Passing false releases the modify lock without keeping partial changes.
                if (oMetaObject != null && oMetaObject.IsToModify)
                {
                    APEnvironment.ObjectMgr.SetObject(oMetaObject, false, null);
                }
            }
        }
    }
}
