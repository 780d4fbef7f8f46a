using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.ObjectDictionary;
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.Errors;
using PELTELOR.ElreVia.CANopenCommon;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.Errors.ODErrors;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice
{
    public class ConfigChecker
    {
        /// <summary>
        /// Set once per device in the CheckApplication loop, before the application match is
        /// tested, so it holds the IO application of the device being examined. On a fresh instance
        /// used only through GetSlaveErrors it stays Guid.Empty.
        /// </summary>
        private Guid _IoApplication;
        private IPrecompileScope6 _precomscope;

        /// <summary>
        /// Object dictionary errors come first in the result, followed by PDO errors.
        /// </summary>
        public LList<ICANError> CheckSlaveErrors(int nProjectHandle, Guid slaveGuid, CANSlaveParameter slaveParams)
        {
            var lErrors = new LList<ICANError>();
            lErrors.AddRange(CheckOD(nProjectHandle, slaveGuid, slaveParams));
            lErrors.AddRange(CheckPDOConfig(nProjectHandle, slaveGuid, slaveParams));
            return lErrors;
        }

        public LList<ICANError> CheckApplication(int nProjectHandle, Guid Application)
        {
            var lErrors = new LList<ICANError>();
            try
            {
                var usedApplication = Application;
                // A negative handle means no project was given. For example, -1 becomes the
                // primary project's handle. If there is no primary project and a value is still
                // missing, the method returns an empty list.
                if (nProjectHandle < 0 && APEnvironment.Engine.Projects.PrimaryProject != null)
                    nProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
                if (usedApplication == Guid.Empty && APEnvironment.Engine.Projects.PrimaryProject != null)
                    usedApplication = APEnvironment.Engine.Projects.PrimaryProject.ActiveApplication;
                if (nProjectHandle < 0 || usedApplication == Guid.Empty)
                    return lErrors;

                var gList = APEnvironment.CANDeviceNotification.CANDeviceBuffer.DeviceGuids;
                foreach (var g in gList)
                {
                    // The device's IO application comes from the PLC device that owns the slave.
                    // Only devices whose IO application equals the requested application are
                    // checked.
                    var DeviceIoApplication = DeviceObjectHelper.GetPLCDevice(nProjectHandle, g).GetIoApplicationGuid();
                    _IoApplication = DeviceIoApplication;
                    if (DeviceIoApplication.Equals(usedApplication))
                        lErrors.AddRange(GetSlaveErrors(nProjectHandle, g));
                }
            }
            catch
            {
            }
            return lErrors;
        }

        public LList<ICANError> GetSlaveErrors(int nProjectHandle, Guid slaveGuid)
        {
            var lErrors = new LList<ICANError>();
            try
            {
                var editeddevObj = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, slaveGuid).GetDeviceObject();
				if (editeddevObj != null)
				{
					var DevObjVersion = ConfigVersionManager.GetConfigVersion(editeddevObj);
					if (DevObjVersion != null && DevObjVersion >= new Version(3, 5, 4, 0))
					{
						// With a null editor, the constructor skips the device lookup, so
						// ProjectHandle and ObjectGuid keep their defaults. The IO and SDO range
						// helpers are still created, which ReadConfig needs.
						var slaveParams = new CANSlaveParameter(null);

						var con = editeddevObj.GetCANDeviceConnector();
						
						slaveParams.ReadConfig(con);
						lErrors.AddRange(CheckSlaveErrors(nProjectHandle, slaveGuid, slaveParams));
					}
				}
            }
            catch
            {
            }
            return lErrors;
        }



        private LList<ICANError> CheckPDOConfig(int nProjectHandle, Guid slaveGuid, CANSlaveParameter slaveParams)
        {
            var lErrors = new LList<ICANError>();
            var pdoinfo = new PDOInfo(slaveParams.OD);
            // Receive PDOs are checked before transmit PDOs, and their errors are added in that
            // order.
            pdoinfo.lRxPDOList.Values.ToLList().ForEach(pdo => lErrors.AddRange(pdo.GetErrors(nProjectHandle, slaveGuid)));
            pdoinfo.lTxPDOList.Values.ToLList().ForEach(pdo => lErrors.AddRange(pdo.GetErrors(nProjectHandle, slaveGuid)));
            return lErrors;
        }

        private LList<ICANError> CheckOD(int nProjectHandle, Guid slaveGuid, CANSlaveParameter slaveParams)
        {
            // Rebuilds the precompile scope for each slave from the stored IO application.
            // CheckObject depends on this scope, so CheckOD has to run before it.
            if (APEnvironment.LanguageModelMgr.GetPrecompileContext(_IoApplication) is IPreCompileContext12 context)
                _precomscope = context.CreatePrecompileScope(Guid.Empty) as IPrecompileScope6;

            var lErrors = new LList<ICANError>();
            if (slaveParams.OD != null)
            {
                // Structured objects are checked through their sub-objects. Objects that are
                // neither simple nor structured add no errors.
                foreach (var obj in slaveParams.OD)
                {
                    if (obj is ISimpleObject)
                        lErrors.AddRange(CheckObject(nProjectHandle, slaveGuid, (ISimpleObject)obj));
                    else if (obj is IStructuredObject)
                        foreach (ISimpleObject subObj in ((IStructuredObject)obj).SubObjectList)
                            lErrors.AddRange(CheckObject(nProjectHandle, slaveGuid, subObj));
                }
            }
            return lErrors;
        }

        private LList<ICANError> CheckObject(int nProjectHandle, Guid slaveGuid, ISimpleObject obj)
        {
            var lErrors = new LList<ICANError>();
            // Objects that have no mapped IEC variable are not checked.
            if (!string.IsNullOrWhiteSpace(obj.IECVariable))
            {
                var precompInfos = _precomscope.GetIdentifierInfo(obj.IECVariable);
                // Short-circuit evaluation stops at Length == 0 before [0] is indexed. An error is
                // raised with null info when the name does not resolve to exactly one identifier,
                // lacks a variable or type, or resolves to a reference.
                if (precompInfos.Length == 0 || precompInfos.Length > 1 || precompInfos[0].Variable == null ||
                    precompInfos[0].Variable.Type == null || precompInfos[0].Type.Class == TypeClass.Reference)
                    lErrors.Add(new InvalidVariableMappingError(nProjectHandle, slaveGuid, obj, null));
                else if (!obj.DataType.GetCompatibleTypeClass().ToLList().Contains(precompInfos[0].Type.Class))
                    lErrors.Add(new InvalidVariableMappingError(nProjectHandle, slaveGuid, obj, precompInfos[0]));
            }
            return lErrors;
        }
    }
}
