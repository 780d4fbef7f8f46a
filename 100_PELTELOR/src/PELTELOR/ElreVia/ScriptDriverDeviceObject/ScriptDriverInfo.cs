/*
 * Exposes the driver settings of a device, a device connector or an explicit connector to scripts
 * as properties and setter methods. Each instance wraps one of three script objects, chosen by the
 * constructor used. GetReadable reads the driver info from that object, and
 * PerformWithWriteableCopy applies a change to it through a writable copy. Setters check their
 * input against the project tree before writing. An IO application must be an application below
 * the PLC device found by GetPlcDevice, and a bus cycle task must be one of the tasks that
 * GetTasks returns; both searches walk the tree with CollectObjectGuids, which skips hidden
 * objects.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ApplicationObject;
using System.Linq;
using PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.ScriptEngine;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Utilities;
using System.Xml;
using PELTELOR.ElreVia.Core.TargetSettings;

namespace PELTELOR.ElreVia.ScriptDriverDeviceObject
{
	public class ScriptDriverInfo : IScriptDriverInfo2
    {
        /// <summary>
        /// Only the field whose constructor was called is set, and the other two stay null. Every
        /// dispatch in this class tests them in this order: device object, then device connector,
        /// then explicit connector.
        /// </summary>
        private readonly ScriptDeviceObject _scriptDeviceObject;
        private readonly ScriptDeviceConnector _scriptDeviceConnectorObject;
        private readonly ScriptExplicitConnectorObjects _scriptExpliciteConnectorObject;

        internal ScriptDriverInfo( ScriptDeviceObject scriptDeviceObject )
        {
            _scriptDeviceObject = scriptDeviceObject;
        }

        internal ScriptDriverInfo( ScriptDeviceConnector scriptDeviceConnectorObject )
        {
            _scriptDeviceConnectorObject = scriptDeviceConnectorObject;
        }

        internal ScriptDriverInfo(ScriptExplicitConnectorObjects scriptExpliciteConnectorObject)
        {
            _scriptExpliciteConnectorObject = scriptExpliciteConnectorObject;
        }

        /// <summary>
        /// Returns the driver info of the wrapped object, cast to the requested interface version.
        /// The cast throws InvalidCastException when the driver does not implement that version, so
        /// a getter asking for IDriverInfo4 fails on a driver that only implements IDriverInfo2.
        /// </summary>
        internal TDriverInfo GetReadable<TDriverInfo>()
            where TDriverInfo : IDriverInfo
        {
            if (_scriptDeviceObject != null)
            {
                IDeviceObject4 deviceObj = _scriptDeviceObject.GetReadable();

                return (TDriverInfo)deviceObj.DriverInfo;
            }
            else if (_scriptDeviceConnectorObject != null)
            {
                // The connector's Connector is cast to IConnector2 because DriverInfo is reached
                // through that interface.
                return (TDriverInfo)((IConnector2)_scriptDeviceConnectorObject.Connector).DriverInfo;
            }
            else
                return (TDriverInfo)_scriptExpliciteConnectorObject.GetReadable().DriverInfo;
        }

        /// <summary>
        /// Runs the action on the driver info of a writable copy, which the wrapped object's own
        /// PerformWithWriteableCopy supplies. Changes made to the driver info inside the action are
        /// what that call writes back, so every setter in this class does its assignment inside
        /// such a delegate and not on the result of GetReadable.
        /// </summary>
        internal void PerformWithWriteableCopy<TDriverInfo>(Action<TDriverInfo> action)
            where TDriverInfo : IDriverInfo
        {
            if (_scriptDeviceObject != null)
            {
                _scriptDeviceObject.PerformWithWriteableCopy
                                                (delegate(IDeviceObject4 device)
                                                 {
                                                     action.Invoke((TDriverInfo)device.DriverInfo);
                                                 });
            }
            else if (_scriptDeviceConnectorObject != null)
            {
                _scriptDeviceConnectorObject.PerformWithWriteableCopy<IConnector2>
                (
                    delegate(IConnector2 conn)
                    {
                        action.Invoke((TDriverInfo)conn.DriverInfo);
                    }
                );
            }
            else
                _scriptExpliciteConnectorObject.PerformWithWriteableCopy
                                                (delegate(IExplicitConnector expConn)
                                                 {
                                                     action.Invoke((TDriverInfo)expConn.DriverInfo);
                                                 });
        }

        public bool can_set_io_application
        {
            get
            {
                return GetReadable<IDriverInfo2>().CanSetIoApplication;
            }
        }

        /// <summary>
        /// Reports Guid.Empty whenever the driver does not allow the IO application to be set, so
        /// an empty result does not show whether the value is unset or simply not settable.
        /// </summary>
        public Guid io_application
        {
			get
			{
                IDriverInfo2 drvInfo = GetReadable<IDriverInfo2>();

                if (drvInfo.CanSetIoApplication)
                    return drvInfo.IoApplication;
                else
                    return Guid.Empty;
			}

            // Guid.Empty skips validation and clears the IO application. Any other guid must be an
            // application somewhere below the PLC device, or ArgumentException is thrown. When the
            // driver does not allow setting, InvalidOperationException is thrown before any check.
            set
            {
                IDriverInfo2 drvInfo = GetReadable<IDriverInfo2>();

                if (drvInfo.CanSetIoApplication)
                {
                    // Validate: Check if object is an Application in the Device?!?
                    if (value != Guid.Empty && !IsApplicationInDevice(value))
                        throw new System.ArgumentException(Strings.NoApplicationWithTheGivenObjectGuidIsInTheDevice);

                    PerformWithWriteableCopy<IDriverInfo2>(delegate(IDriverInfo2 drvInfo_)
                                                               {
                                                                   drvInfo_.IoApplication = value;
                                                               }
                                                          );
                }
                else
                    throw new System.InvalidOperationException(Strings.IOApplicationCanNotBeSet);

            }
        }

        /// <summary>
        /// Resolves the script object to its meta object stub through the project handle of the
        /// tree object and its guid, and accepts it only when its type is an application object
        /// located below the PLC device. Unlike the io_application property, this overload offers
        /// no way to clear the value.
        /// </summary>
        public void set_io_application( PELTELOR.ElreVia.ScriptEngine.IExtendedObject<PELTELOR.ElreVia.ScriptEngine.BasicFunctionality.IScriptObject> application )
        {
            if ( true == can_set_io_application)
            {
                IScriptObject soTempApp = application.BaseObject;
                IMetaObjectStub tempMO = APEnvironment.ObjectMgr.GetMetaObjectStub( ((IScriptTreeObject)(soTempApp)).handle, soTempApp.guid);

                if (typeof(IApplicationObject).IsAssignableFrom(tempMO.ObjectType))
                {
                    // Validate: Check if object is an Application in the Device?!?
                    if (false == IsApplicationInDevice(tempMO.ObjectGuid))
                        throw new System.ArgumentException(Strings.GivenApplicationIsNotInTheDevice);

                    PerformWithWriteableCopy<IDriverInfo2>(
                        delegate(IDriverInfo2 drvInfo_)
                        {
                            drvInfo_.IoApplication = soTempApp.guid;
                        }
                    );
                }
                else
                    throw new System.ArgumentException(Strings.GivenObjectIsNoApplicationObject);

            }
            else
                throw new System.InvalidOperationException(Strings.IOApplicationCanNotBeSet);
        }

        public bool update_ios_while_in_stop
        {
            get
            {
                return GetReadable<IDriverInfo4>().UpdateIOsInStop;
            }

            set
            {
                PerformWithWriteableCopy<IDriverInfo4>(
                    delegate(IDriverInfo4 drvInfo_)
                    {
                        drvInfo_.UpdateIOsInStop = value;
                    }
                );
            }
        }

        public StopResetBehaviour behaviour_for_outputs_on_stop
        {
            get
            {
                return GetReadable<IDriverInfo4>().StopResetBehaviourSetting;
            }

            set
            {
                PerformWithWriteableCopy<IDriverInfo4>(
                    delegate(IDriverInfo4 drvInfo_)
                    {
                        drvInfo_.StopResetBehaviourSetting = value;
                    }
                );
            }
        }

        public string user_program_for_stop_reset_behaviour
        {
            get
            {
                return GetReadable<IDriverInfo4>().StopResetBehaviourUserProgram;
            }

            set
            {
                PerformWithWriteableCopy<IDriverInfo4>(
                    delegate(IDriverInfo4 drvInfo_)
                    {
                        drvInfo_.StopResetBehaviourUserProgram = value ?? "";
                    }
                );
            }
        }

        /// <summary>
        /// Combines the always-mapping flag and the mapping mode into one three-state value. When
        /// the flag is false the result is None, whatever the stored mode. When it is true, the
        /// mode picks Application_start or Login, and any other mode throws.
        /// </summary>
        public AlwaysUpdateVariablesMode always_update_variables
        {
            get
            {
                if (DriverInfo_GetPlcAlwaysMapping() == true)
                {
                    switch ( GetReadable<IDriverInfo11>().PlcAlwaysMappingMode )
                    {
                        case AlwaysMappingMode.AppStart :
                            return AlwaysUpdateVariablesMode.Application_start;

                        case AlwaysMappingMode.Login :
                            return AlwaysUpdateVariablesMode.Login;

                        default:
                            throw new System.InvalidOperationException(Strings.UnknownModeForPlcAlwaysMappingMode);
                    }
                }
                else
                    return AlwaysUpdateVariablesMode.None;
            }

            // None only clears the flag and leaves the stored mode as it is. The other two values
            // set the flag first and then write the mode as a separate writable-copy step.
            set
            {
                switch ( value )
                {
                    case AlwaysUpdateVariablesMode.None:
                        DriverInfo_SetPlcAlwaysMapping(false);
                        break;

                    case AlwaysUpdateVariablesMode.Application_start:
                        DriverInfo_SetPlcAlwaysMapping(true);

                        PerformWithWriteableCopy<IDriverInfo11>(
                            delegate(IDriverInfo11 drvInfo_)
                            {
                                drvInfo_.PlcAlwaysMappingMode = AlwaysMappingMode.AppStart;
                            }
                        );
                        break;

                    case AlwaysUpdateVariablesMode.Login:
                        DriverInfo_SetPlcAlwaysMapping(true);

                        PerformWithWriteableCopy<IDriverInfo11>(
                            delegate(IDriverInfo11 drvInfo_)
                            {
                                drvInfo_.PlcAlwaysMappingMode = AlwaysMappingMode.Login;
                            }
                        );
                        break;

                    default:
                        throw new System.ArgumentException(Strings.UnknownModeForAlwaysUpdateVariablesMode);

                }
            }
        }


        /// <summary>
        /// Returns the stored name only; the guid is read by bus_cycle_task_by_guid, and both are
        /// kept in step by SetBothPropsOfBusCycleTask.
        /// </summary>
        public string bus_cycle_task_by_name
        {
            get
            {
                return GetReadable<IDriverInfo>().BusCycleTask;
            }
        }

        public Guid bus_cycle_task_by_guid
        {
            get
            {
                IDriverInfo5 drvInfo = GetReadable<IDriverInfo5>();

                return drvInfo.BusCycleTaskGuid;
            }
        }

        /// <summary>
        /// A null or empty name leaves gTask empty, which clears both the stored name and guid. Any
        /// other name must match a task returned by GetTasks, and the matching guid comes back
        /// through the out parameter. For example, name "T" found with guid G stores G and "T".
        /// </summary>
        public void set_bus_cycle_task (string name)
        {
            // Retrieve guid from task name
            Guid gTask = Guid.Empty;
            if ( false == String.IsNullOrEmpty(name) && false == IsTaskInIOApplication(name, out gTask))
                throw new System.ArgumentException(Strings.NoTaskWithTheGivenNameInTheIOApplication);

            // Asks only for IDriverInfo, so this overload also works on drivers without
            // IDriverInfo5; the guid is then simply not stored.
            PerformWithWriteableCopy<IDriverInfo>(
                    delegate(IDriverInfo drvInfo)
                    {
                        SetBothPropsOfBusCycleTask(drvInfo, gTask, name);
                    }
           );
        }

        /// <summary>
        /// Guid.Empty clears both values without a lookup. Any other guid must be among the tasks
        /// of GetTasks, and its name is read from the object tree so that name and guid stay
        /// consistent. Because the writable copy is cast to IDriverInfo5, this overload needs a
        /// driver that implements it.
        /// </summary>
        public void set_bus_cycle_task (Guid object_guid)
        {
            // Validate: Check if object is an BusTask in the IoApplication?!?
            if (object_guid != Guid.Empty && false == IsTaskInIOApplication(object_guid))
                throw new System.ArgumentException(Strings.NoTaskWithTheGivenObjectGuidInTheIOApplication);

            string sTaskName = GetTaskName(object_guid);

            PerformWithWriteableCopy<IDriverInfo5>(
                    delegate (IDriverInfo5 drvInfo)
                    {
                        SetBothPropsOfBusCycleTask(drvInfo, object_guid, sTaskName);
                    }
            );
        }

        /// <summary>
        /// Accepts only a script object whose meta object type is a task, and the task must also be
        /// returned by GetTasks. This overload has no clearing path.
        /// </summary>
        public void set_bus_cycle_task(IExtendedObject<IScriptObject> task)
        {
            IScriptObject soTempTask = task.BaseObject;
            IMetaObjectStub tempMO = APEnvironment.ObjectMgr.GetMetaObjectStub(((IScriptTreeObject)(soTempTask)).handle, soTempTask.guid);

            if (typeof(ITaskObject).IsAssignableFrom(tempMO.ObjectType))
            {
                // Validate: Check if object is an BusTask in the IoApplication?!?
                if (false == IsTaskInIOApplication(soTempTask.guid))
                    throw new System.ArgumentException(Strings.GivenTaskIsNotInTheIOApplication);

                string sTaskName = GetTaskName(soTempTask.guid);

                PerformWithWriteableCopy<IDriverInfo>(
                    delegate (IDriverInfo drvInfo)
                    {
                        SetBothPropsOfBusCycleTask(drvInfo, soTempTask.guid, sTaskName);
                    }
                    );
            }
            else
                throw new System.ArgumentException(Strings.GivenObjectIsNotATaskObject);
        }

        public bool generate_force_variables
        {
            get
            {
                return GetReadable<IDriverInfo7>().CreateForceVariables;
            }

            set
            {
                PerformWithWriteableCopy<IDriverInfo7>(
                    delegate(IDriverInfo7 drvInfo_)
                    {
                        drvInfo_.CreateForceVariables = value;
                    }
                );
            }
        }

        /// <summary>
        /// True only when all three conditions hold, evaluated left to right: the driver implements
        /// IDriverInfo8, the target settings name a device diagnosis placeholder library, and the
        /// flag is set. The placeholder lookup therefore runs only for IDriverInfo8 drivers.
        /// </summary>
        public bool enable_diagnosis
        {
            get
            {
                IDriverInfo drvInfo = GetReadable<IDriverInfo>();

                return     (drvInfo is IDriverInfo8)
                        && HasPlaceHolder
                        && ((IDriverInfo8)drvInfo).EnableDiagnosis;
            }

            // With an IDriverInfo13 driver, its checkbox mode decides the outcome:
            // ShouldBeEnabledForWarning allows the write, the two info modes throw, and any other
            // mode throws as unknown. Drivers without IDriverInfo13 are written unconditionally.
            set
            {
                IDriverInfo13 drvInfo = GetReadable<IDriverInfo>() as IDriverInfo13;

                if (drvInfo != null)
                {
                    switch(drvInfo.DiagnosisCheckboxMode)
                    {
                        case DiagnosisCheckboxEnum.ShouldBeEnabledForWarning:
                                PerformWithWriteableCopy<IDriverInfo8>(
                                delegate (IDriverInfo8 drvInfo_)
                                {
                                    drvInfo_.EnableDiagnosis = value;
                                }
                                );
                        break;
                        case DiagnosisCheckboxEnum.ShouldBeDisabledForInfo:
                        case DiagnosisCheckboxEnum.ShouldBeEnabledForInfo:
                        throw new System.InvalidOperationException(Strings.DiagnosisCanNotBeEnabledDisabled);

                        default:
                        throw new System.InvalidOperationException(Strings.UnknownModeForDiagnosisCheckboxEnum);
                    }
                }
                else
                {
                    PerformWithWriteableCopy<IDriverInfo8>(
                        delegate (IDriverInfo8 drvInfo_)
                        {
                            drvInfo_.EnableDiagnosis = value;
                        }
                    );
                }
            }
        }


        public bool show_io_warnings_as_errors
        {
            get
            {
                return GetReadable<IDriverInfo12>().PlcCreateWarningsAsErros;
            }

            set
            {
                PerformWithWriteableCopy<IDriverInfo12>(
                    delegate (IDriverInfo12 drvInfo_)
                    {
                        drvInfo_.PlcCreateWarningsAsErros = value;
                    }
                );
            }
        }

        /// <summary>
        /// Prefers the typed IDriverInfo6 property. Otherwise it calls the generic extension
        /// function, sending an XML document whose only content is an empty Input root element. A
        /// driver offering neither path yields false.
        /// </summary>
        bool DriverInfo_GetPlcAlwaysMapping()
        {
            IDriverInfo drvInfo = GetReadable<IDriverInfo>();

            if (drvInfo is IDriverInfo6)
            {
                return (drvInfo as IDriverInfo6).PlcAlwaysMapping;
            }
            else if (drvInfo is IGenericInterfaceExtensionProvider)
            {
                if ((drvInfo as IGenericInterfaceExtensionProvider).IsFunctionAvailable("GetPlcAlwaysMapping"))
                {
                    XmlDocument doc = new XmlDocument();
                    
                    doc.AppendChild(
                        doc.CreateElement("Input"));

                    var resultDoc = (drvInfo as IGenericInterfaceExtensionProvider).CallFunction("GetPlcAlwaysMapping", doc);
                    // XmlConvert.ToBoolean accepts "true", "false", "1" and "0" and throws
                    // FormatException for any other text in the result root.
                    return XmlConvert.ToBoolean(resultDoc.DocumentElement.InnerText);
                }
            }

            return false;
        }

        /// <summary>
        /// Uses the same two paths as the getter. The generic call sends a document such as
        /// &lt;Input&gt;&lt;value&gt;true&lt;/value&gt;&lt;/Input&gt;, where XmlConvert.ToString
        /// writes "true" or "false". The extension call is made on the driver info returned by
        /// GetReadable, not inside PerformWithWriteableCopy. A driver offering neither path is left
        /// unchanged.
        /// </summary>
        void DriverInfo_SetPlcAlwaysMapping(bool value)
        {
            IDriverInfo drvInfo = GetReadable<IDriverInfo>();

            if (drvInfo is IDriverInfo6)
            {
                PerformWithWriteableCopy<IDriverInfo6>(
                    delegate(IDriverInfo6 drvInfo_)
                    {
                        drvInfo_.PlcAlwaysMapping = value;
                    }
                );
            }
            else if (drvInfo is IGenericInterfaceExtensionProvider)
            {
                if ((drvInfo as IGenericInterfaceExtensionProvider).IsFunctionAvailable("SetPlcAlwaysMapping"))
                {
                    XmlDocument doc = new XmlDocument();
                    
                    doc.AppendChild(
                        doc.CreateElement("Input"));

                    doc.DocumentElement.AppendChild(
                        doc.CreateElement("value"));

                    doc.DocumentElement["value"].InnerText = XmlConvert.ToString(value);

                    (drvInfo as IGenericInterfaceExtensionProvider).CallFunction("SetPlcAlwaysMapping", doc);
                }
            }
        }

        /// <summary>
        /// Connector-backed instances always get false. For a device, the target settings are
        /// looked up by its identification without simulation, and a non-empty value at the
        /// diagnosis placeholder library setting counts as present.
        /// </summary>
        private bool HasPlaceHolder
        {
            get
            {
                if (_scriptDeviceObject != null)
                {
                    IDeviceObject4 device = _scriptDeviceObject.GetReadable();

                    ITargetSettings ts = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById((device as IDeviceObject5).DeviceIdentificationNoSimulation);

                    if (ts != null && !string.IsNullOrEmpty(ts.GetStringValue(@"library-management\placeholder-libraries\CAA Device Diagnosis",String.Empty)))
                    {
                        return true;
                    }
                }

                return false;
            }
        }

		/// <summary>
		/// Builds a new list on each read, with one ScriptRequiredLib per entry of the driver's
		/// RequiredLibs, identified by position. A driver with three entries gives wrappers with
		/// indices 0, 1 and 2 that all refer back to this instance.
		/// </summary>
		public IList<IScriptDeviceRequiredLib> RequiredLibs
		{
			get
			{
				IDriverInfo drvInfo = GetReadable<IDriverInfo>();

                var result = new List<IScriptDeviceRequiredLib>();

                for( int i = 0; i < drvInfo.RequiredLibs.Count; ++i)
                    result.Add( new ScriptRequiredLib( i, this) );

                return result;
			}
        }

        /// <summary>
        /// Walks sub-objects depth first and appends the guids of objects whose type is assignable
        /// to objectType to the caller's list, without removing duplicates. A hidden object is
        /// skipped together with its whole subtree, because the continue comes before the
        /// recursion. A matching object is still descended into when bRecursive is true.
        /// </summary>
        static void CollectObjectGuids(IList<Guid> liGuids, int nProjectHandle, Guid[] subGuids, Type objectType, bool bRecursive)
        {
            foreach (Guid guid in subGuids)
            {
                IMetaObjectStub mosSub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guid);

                // Ignore hidden objects
                if (typeof(IHiddenObject).IsAssignableFrom(mosSub.ObjectType))
                    continue;
                if (APEnvironment.HiddenObjectAdorners.Any(hoa => hoa.ShouldBeHidden(mosSub)))
                    continue;

                if (objectType.IsAssignableFrom(mosSub.ObjectType))
                    liGuids.Add(guid);

                if (bRecursive == true)
                    CollectObjectGuids(liGuids, nProjectHandle, mosSub.SubObjectGuids, objectType, bRecursive );
            }
        }

        /// <summary>
        /// Returns the first task, in the order given by GetTasks, whose name equals stName under
        /// the case-sensitive string equality of ==. Stubs are looked up with the project handle of
        /// the base script object. When no PLC device can be found, it throws instead of returning
        /// false.
        /// </summary>
        private bool IsTaskInIOApplication(string stName, out Guid taskGuid)
        {
            IMetaObject metaHost = GetPlcDevice();
            if (metaHost != null)
            {
                IScriptObject scriptObj = GetBaseObject();

                foreach (var guid in GetTasks(metaHost))
                {
                    if (APEnvironment.ObjectMgr.GetMetaObjectStub(((IScriptTreeObject)scriptObj).handle, guid).Name == stName)
                    {
                        taskGuid = guid;
                        return true;
                    }
                }
                taskGuid = Guid.Empty;
                return false;
            }
            throw new System.InvalidOperationException(Strings.CheckOfNewBusCycleTaskFailedBecauseTheIOApplicationDoesNotExistInThePrimaryProject);
        }

        /// <summary>
        /// Like the name overload, this throws rather than returning false when there is no PLC
        /// device.
        /// </summary>
        private bool IsTaskInIOApplication(Guid objectGuid)
        {
            IMetaObject metaHost = GetPlcDevice();
            if (metaHost != null)
                return GetTasks(metaHost).Contains(objectGuid);
            
            throw new System.InvalidOperationException(Strings.CheckOfNewBusCycleTaskFailedBecauseTheIOApplicationDoesNotExistInThePrimaryProject);
        }

        /// <summary>
        /// Searches the whole subtree below the PLC device for application objects. Unlike the task
        /// checks, it returns false when no PLC device is found.
        /// </summary>
        private bool IsApplicationInDevice(Guid objectGuid)
        {
            IMetaObject metaHost = GetPlcDevice();
            if (metaHost != null)
            {
                List<Guid> liGuids = new List<Guid>();
                CollectObjectGuids(liGuids, metaHost.ProjectHandle, metaHost.SubObjectGuids, typeof(IApplicationObject), true);

                return liGuids.Contains(objectGuid);
            }

            return false;
        }

        /// <summary>
        /// A wrapped device, or the device that owns the wrapped connector, is its own host when it
        /// allows direct communication. Otherwise, and always for an explicit connector, the device
        /// manager is asked for the PLC device of the base object, which is then loaded for
        /// reading. Null means no host was found.
        /// </summary>
        private IMetaObject GetPlcDevice()
        {
            if (_scriptDeviceObject != null)
            {
                IDeviceObject4 deviceObj = _scriptDeviceObject.GetReadable();
                if (deviceObj.AllowsDirectCommunication == true)
                    return deviceObj.MetaObject;
            }
            else if (_scriptDeviceConnectorObject != null)
            {
                IDeviceObject deviceObj = _scriptDeviceConnectorObject.Connector.GetDeviceObject();
                if (deviceObj.AllowsDirectCommunication == true)
                    return deviceObj.MetaObject;
            }

            IScriptObject soObj = GetBaseObject();

            IMetaObjectStub metaPlc = APEnvironment.DeviceManager.GetPlcDevice(((IScriptTreeObject)soObj).handle, soObj.guid);
            if (metaPlc != null)
                return APEnvironment.ObjectMgr.GetObjectToRead(metaPlc.ProjectHandle, metaPlc.ObjectGuid);

            return null;
        }

        /// <summary>
        /// With exactly one device application directly below the host, every task anywhere below
        /// the host is returned. With none or several, only tasks directly inside the task
        /// configuration objects that sit directly below the host's IO application are returned,
        /// and that set is empty when no IO application is set or it no longer exists. For example,
        /// a host with two device applications and an IO application holding one task configuration
        /// with two tasks yields those two tasks.
        /// </summary>
        static LList<Guid> GetTasks(IMetaObject metaHost)
        {
            LList<Guid> liGuids = new LList<Guid>();
            if (metaHost != null)
            {
                LList<Guid> liDevAppGuids = new LList<Guid>();
                CollectObjectGuids(liDevAppGuids, metaHost.ProjectHandle, metaHost.SubObjectGuids, typeof(IDeviceApplication), false);
                if (liDevAppGuids.Count == 1)
                {
                    CollectObjectGuids(liGuids, metaHost.ProjectHandle, metaHost.SubObjectGuids, typeof(ITaskObject), true);
                }
                else
                {
                    var device = metaHost.Object as IDeviceObject2;
                    if (device != null)
                    {
                        var ioAppId = ((device.DriverInfo as IDriverInfo2).IoApplication);
                        if (ioAppId != Guid.Empty && APEnvironment.ObjectMgr.ExistsObject(metaHost.ProjectHandle, ioAppId))
                        {
                            var metaIoApp = APEnvironment.ObjectMgr.GetMetaObjectStub(metaHost.ProjectHandle, ioAppId);
                            LList<Guid> liTaskConfigGuids = new LList<Guid>();
                            CollectObjectGuids(liTaskConfigGuids, metaHost.ProjectHandle, metaIoApp.SubObjectGuids, typeof(ITaskConfigObject), false);
                            if (liTaskConfigGuids.Count > 0)
                            {
                                foreach (var taskConfigGuid in liTaskConfigGuids)
                                {
                                    var metaTaskCfg = APEnvironment.ObjectMgr.GetMetaObjectStub(metaHost.ProjectHandle, taskConfigGuid);
                                    CollectObjectGuids(liGuids, metaHost.ProjectHandle, metaTaskCfg.SubObjectGuids, typeof(ITaskObject), false);
                                }
                            }
                        }
                    }
                }
            }

            return liGuids;
        }

        /// <summary>
        /// Keeps the stored name and guid consistent. An empty guid clears both. A non-empty guid
        /// requires a non-empty name and otherwise throws ArgumentNullException before anything is
        /// written. The guid is written only when the driver implements IDriverInfo5, while the
        /// name is written in every case.
        /// </summary>
        static void SetBothPropsOfBusCycleTask(IDriverInfo drvInfo, Guid objectGuid, string stObjectName)
        {
            IDriverInfo5 drvInfo5 = drvInfo as IDriverInfo5;

            if (objectGuid == Guid.Empty)
            {
                if (drvInfo5 != null)
                    drvInfo5.BusCycleTaskGuid = Guid.Empty;

                drvInfo.BusCycleTask = String.Empty;
            }
            else
            {
                if (String.IsNullOrEmpty(stObjectName))
                    throw new ArgumentNullException("stObjectName");

                if (drvInfo5 != null)
                    drvInfo5.BusCycleTaskGuid = objectGuid;

                drvInfo.BusCycleTask = stObjectName;
            }
        }

        /// <summary>
        /// Returns an empty string for Guid.Empty, which lets callers pass the result straight to
        /// SetBothPropsOfBusCycleTask to clear the values.
        /// </summary>
        string GetTaskName(Guid taskGuid)
        {
            if (taskGuid != Guid.Empty)
            {
                IScriptObject soObj = GetBaseObject();

                return APEnvironment.ObjectMgr.GetMetaObjectStub(((IScriptTreeObject)soObj).handle, taskGuid).Name;
            }

            return string.Empty;
        }

        /// <summary>
        /// For a device connector, the base object is that of the parent's device object, so the
        /// handles used for lookups always come from a device or an explicit connector.
        /// </summary>
        private IScriptObject GetBaseObject()
        {
            if (_scriptDeviceObject != null)
                return _scriptDeviceObject.BaseObject;
            else if (_scriptDeviceConnectorObject != null)
                return _scriptDeviceConnectorObject.parent.get_device_object().BaseObject;
            else
                return _scriptExpliciteConnectorObject.BaseObject;
        }
    }
}
