/*
 * Checks PROFIBUS slave devices at compile time and keeps their I/O assembly sized when devices
 * are added. OnAllSystemInstancesAvailable builds a buffer of devices that carry a Device
 * connector, then subscribes to the object-added and before-compile events. OnCompile fills
 * applicationGuid and compileErrors for devices under the same root object as the application
 * being compiled. It then either registers this instance as a language model provider, whose
 * GetLanguageModel turns that state into error XML, or removes the error POU. OnObjectCreated
 * opens new non-modular slaves for modification and resizes their I/O assembly through
 * DPSlaveDeviceConfig.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceEditorProfibusSlave.Util;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.DeviceEditorProfibusSlave
{
    [TypeGuid("{117EB207-F625-4F57-9347-26A75B31C76E}")]
    [SystemInterface("PELTELOR.ElreVia.DeviceEditorProfibusSlave.IDPDeviceConfigController")]
    internal class DPDeviceConfigController : IDPDeviceConfigController, PELTELOR.ElreVia.Core.Objects.ILanguageModelProvider, ISystemInstanceRequiresInitialization
    {
        #region IAPApplicationInitilaize Members

        /// <summary>
        /// Stays null until OnAllSystemInstancesAvailable runs, so that call must come before any
        /// compile handled here.
        /// </summary>
        private IDeviceManagerBuffer pbDeviceGuids;

        public void OnAllSystemInstancesAvailable()
        {
            // OnCompile iterates the device guids this buffer holds.
            pbDeviceGuids = APEnvironment.DeviceMgr.CreateDeviceBuffer(CheckIsDevice);
            APEnvironment.ObjectMgr.ObjectAdded += OnObjectCreated;
            APEnvironment.LanguageModelMgr.BeforeCompile += OnCompile;
        }

        public IDeviceManagerBuffer PBDeviceGuids
        {
            get { return pbDeviceGuids; }
        }

        /// <summary>
        /// A device qualifies when it has at least one connector of module type Device. No role is
        /// passed, unlike FindPBDeviceChildConnector, which asks only for child connectors.
        /// </summary>
        private bool CheckIsDevice(IDeviceManagerInfo deviceInfo)
        {
            return deviceInfo.FindConnectors(ModuleTypeID.Device, null).Count > 0;
        }

        #endregion

        #region Compile

        /// <summary>
        /// State shared with GetLanguageModel: OnCompile sets both fields before PutLanguageModel,
        /// and the language model is built from whatever they hold at that moment.
        /// </summary>
        private Guid applicationGuid = Guid.Empty;
        private readonly List<CompileError> compileErrors = new List<CompileError>();

        private void OnCompile(object sender, CompileEventArgs e)
        {
            try
            {
                PELTELOR.ElreVia.Core.IProject primaryProject = APEnvironment.Engine.Projects.PrimaryProject;

                if (primaryProject != null)
                {
                    applicationGuid = e.ApplicationGuid;
                    // The application and each device are mapped to the topmost ancestor of their
                    // object tree, so only devices under the same root as the compiled application
                    // are checked. An object that does not exist maps to Guid.Empty.
                    Guid plcGuid = ConfigManager.GetPLCGuid(primaryProject.Handle, e.ApplicationGuid);
                    // Cleared on every compile so errors from an earlier run or another
                    // application do not reach the new language model.
                    compileErrors.Clear();

                    foreach (Guid dpDeviceGuid in PBDeviceGuids.DeviceGuids)
                    {
                        if (ConfigManager.GetPLCGuid(primaryProject.Handle, dpDeviceGuid) == plcGuid)
                        {
                            compileErrors.AddRange(CheckDeviceData(primaryProject.Handle, dpDeviceGuid));
                        }
                    }

                    // With errors, this instance is handed over as provider so GetLanguageModel
                    // supplies the XML. With none, the error POU identified by
                    // ProfibusDeviceErrorGuid is removed so earlier errors disappear.
                    if (compileErrors.Count > 0)
                    {
                        APEnvironment.LanguageModelMgr.PutLanguageModel(this, true);
                    }
                    else
                    {
                        APEnvironment.LanguageModelMgr.RemoveLanguageModelOfObject(primaryProject.Handle, ErrorLanguageModel.ProfibusDeviceErrorGuid);
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures are only reported as messages, so this check does not stop the compile
                // itself.
                APEnvironment.MessageService.Error("Error validating config: " + ex.Message, "ErrorValidateConfig");
            }
        }

        /// <summary>
        /// Sums each module's byte sizes and compares them with the slave's limits; integer
        /// division drops partial bytes. Example: modules of 64, 16 and 12 input bits give 8 + 2 +
        /// 1 = 11 input bytes.
        /// </summary>
        IEnumerable<CompileError> CheckDeviceData(int projectHandle, Guid deviceGuid)
        {
            DPDeviceData dataLoader = new DPDeviceData();
            DPDevice dpDevice = dataLoader.LoadDevice(projectHandle, deviceGuid, true);

            int inputsLength = 0;
            int outputsLength = 0;
            foreach (ModuleConfig module in dpDevice.modules)
            {
                inputsLength += module.inputBitSize / 8;
                outputsLength += module.outputBitSize / 8;
            }

            List<CompileError> moduleErrors = new List<CompileError>();

            // check station modularity
            ushort maxInputLen = (ushort)(dpDevice.maxInputLen > 0 && dpDevice.maxInputLen < 244 ? dpDevice.maxInputLen : 244);
            // Limits of zero or above 244 fall back to 244 in both directions: a stored 100 stays
            // 100, while 0 or 300 become 244. An input total of 245 against 244 then yields
            // ErrorMaxInputs formatted with 244.
            ushort maxOutputLen = (ushort)(dpDevice.maxOutputLen > 0 && dpDevice.maxOutputLen < 244 ? dpDevice.maxOutputLen : 244);
            if (inputsLength > maxInputLen)
            {
                moduleErrors.Add(new CompileError(deviceGuid, string.Format(Res.ErrorMaxInputs, maxInputLen)));
            }
            if (outputsLength > maxOutputLen)
            {
                moduleErrors.Add(new CompileError(deviceGuid, string.Format(Res.ErrorMaxOutputs, maxOutputLen)));
            }

            return moduleErrors;
        }

        #endregion

        #region ILanguageModelProvider Members

        /// <summary>
        /// Called by the language model manager after PutLanguageModel; it reads the
        /// applicationGuid and compileErrors left by the latest OnCompile.
        /// </summary>
        public string GetLanguageModel()
        {
            return ErrorLanguageModel.Create(applicationGuid, compileErrors);
        }

        #endregion

        #region Copy&Paste

        /// <summary>
        /// Only added device objects that have a used Device child connector and are not modular
        /// stations get their I/O assembly adjusted. Modules are not loaded because only the
        /// modular flag is read here.
        /// </summary>
        private void OnObjectCreated(object sender, ObjectEventArgs e)
        {
            IDeviceObject newDevice = GetDevice(e);
            if (newDevice != null)
            {
                IDeviceManagerInfo newDeviceInfo = APEnvironment.DeviceMgr.CreateInfo(newDevice);
                if (ConfigManager.FindPBDeviceChildConnector(newDeviceInfo) != null)
                {
                    if (!new DPDeviceData().LoadDevice(newDeviceInfo, false).isModularStation)
                    {
                        UpdateSlave(e.ProjectHandle, e.ObjectGuid);
                    }
                }
            }
        }

        /// <summary>
        /// Opens the device for modification, reloads the slave parameters into a
        /// DPSlaveDeviceConfig and resizes the input and output assembly to its MaxInputLen and
        /// MaxOutputLen.
        /// </summary>
        internal bool UpdateSlave(int nProjectHandle, Guid guidDevice)
        {
            IMetaObject moDevice = null;
            bool success = false;
            try
            {
                moDevice = APEnvironment.ObjectMgr.GetObjectToModify(nProjectHandle, guidDevice);
                if (moDevice != null && moDevice.IsToModify)
                {
                    IDeviceObject device = moDevice.Object as IDeviceObject;
                    IConnector dpSlaveCon = ConfigManager.FindPBDeviceChildConnector(APEnvironment.DeviceMgr.CreateInfo(device));
                    if (dpSlaveCon != null)
                    {
                        DPSlaveDeviceConfig dataAdapter = new DPSlaveDeviceConfig();
                        dataAdapter.LoadData(dpSlaveCon);
                        dataAdapter.AdjustIOAssemblySize(dpSlaveCon);

                        success = true;
                    }
                }
            }
            finally
            {
                // The finally block hands the object back through SetObject even when loading or
                // resizing throws; in that case success is still false.
                if (moDevice != null && moDevice.IsToModify)
                {
                    APEnvironment.ObjectMgr.SetObject(moDevice, success, null);
                }
            }
            return false;
        }

        /// <summary>
        /// The stub's type is checked first so non-device objects are never opened for reading;
        /// null is returned for them.
        /// </summary>
        public static IDeviceObject GetDevice(ObjectEventArgs e)
        {
            IMetaObjectStub mo = APEnvironment.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);
            if (typeof(IDeviceObject).IsAssignableFrom(mo.ObjectType))
            {
                IMetaObject metaObject = APEnvironment.ObjectMgr.GetObjectToRead(e.ProjectHandle, e.ObjectGuid);
                if (metaObject != null && typeof(IDeviceObject).IsAssignableFrom(metaObject.Object.GetType()))
                {
                    return metaObject.Object as IDeviceObject;
                }
            }
            return null;
        }

        #endregion
    }
}
