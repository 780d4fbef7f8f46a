/*
 * Hooks CAN device handling into device updates through two factories marked with TypeGuid
 * attributes. The parameter factory matches only parent connectors of the CAN module type and
 * removes the required-config-version parameter when an update starts. The ID provider returns the
 * default identification for a CANopen slave or module only when one of its device properties
 * already carries a matching CANopen ID. It returns null otherwise.
 */
using System;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;

using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorCANbus.DeviceUpdate
{
    [TypeGuid("{A61B7013-5FE5-4c6c-9E9D-9DFBD4019478}")]
    public class UpdateManagerDeviceParameterFactory : IUpdateDeviceParametersFactory
    {
        public bool GetMatch(IDeviceObject deviceObject, IConnector connector)
        {
            return (connector.ModuleType == CANConstants.CAN_TYPE && connector.ConnectorRole == ConnectorRole.Parent);
        }

        /// <summary>
        /// Ids 290 and 291 share one branch: when the old parameter is an IParameter8, its access
        /// right (read with false) is replaced by the new parameter's. The method then returns
        /// false for those ids and true for every other id.
        /// </summary>
        public bool MergeParameter(IParameterSet paramset, IParameter oldparam, IParameter newparam)
        {
            switch (oldparam.Id)
            {
                case 290:
                case 291:
                    if (oldparam is IParameter8)
                    {
                        (oldparam as IParameter8).SetAccessRight(false, newparam.GetAccessRight(false));
                    }
                    return false;
            }

            return true;
        }

        public bool AddParameter(IParameterSet paramset, IParameter newparam)
        {
            return true;
        }

        public void StartUpdateParameters(IDeviceObject deviceObject, IConnector connector)
        {
            connector.HostParameterSet.RemoveParameter(CANConstants.CAN_REQUIREDCONFIG_VERSION);
        }

        public void EndUpdateParameters(IDeviceObject deviceObject, IConnector connector)
        {
        }
    }

    [TypeGuid("{F6124E20-9071-4129-9582-B8654AC9FE84}")]
    class UpdateModuleDeviceIDFactory : IUpdateDeviceIDProvider
    {
        #region IUpdateDeviceIDProvider Members

        public IDeviceIdentification GetTargetDeviceID(int projectHandle, Guid objectGuid, IDeviceIdentification defaultDeviceID)
        {
            try
            {
                IMetaObjectStub metaObject = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, objectGuid);
                if (CANHelper.IsCANopenSlave(metaObject) || CANHelper.IsCANopenModule(metaObject))
                {
                    foreach (IObjectProperty property in metaObject.Properties)
                    {
                        IDeviceProperty devProperty = property as IDeviceProperty;
                        if (devProperty != null)
                        {
                            if (CANHelper.CompareCANopenDeviceID(devProperty.DeviceIdentification.Id, defaultDeviceID.Id))
                            {
                                return defaultDeviceID;
                            }
                        }
                    }
                }
            }
            catch
            {
            }

            // Reached when the stub is neither a slave nor a module, when no device property
            // matches, or when any call in the try block threw.
            return null;
        }

        #endregion
    }
}
