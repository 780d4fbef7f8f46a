using System;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorCANbus.DeviceUpdate
{
    /// <summary>
    /// Filters the device list in update dialog for CANopen slave devices.
    /// </summary>
    [TypeGuid("{459C7B6C-08E5-4489-BAFD-A09C05455EDB}")]
    class UpdateSlaveCatalogFilter: IDeviceCatalogueFactory
    {
        #region Private members
        private IMetaObjectStub _targetMos;
        private bool _updateVersion;
        private bool _isCANopenSlave;
        private IDeviceIdentification _deviceID;
        #endregion

        #region IDeviceCatalogueFactory Members
        /// <summary>
        /// Returns true only when this filter decides visibility, which happens just for CANopen
        /// slaves with "update only device version" on; in every other case it returns false with
        /// bDoNotShowDevice false.
        /// </summary>
        public bool Match(IMetaObjectStub mos, IDeviceDescription devdesc, IRepositorySource source, out bool bDoNotShowDevice)
        {
            try
            {
                if (mos == null || devdesc == null)
                {
                    bDoNotShowDevice = false;
                    return false;
                }

                //read device information and settings once per call ensures correct setting,
                //if filter is used by 2 different updates
                if (_targetMos == null || !_targetMos.Equals(mos))
                {
                    _targetMos = mos;
                    if (!ReadDeviceUpdateSettings(mos, out bDoNotShowDevice))
                    {
                        return false;
                    }
                }
                
                if (_isCANopenSlave && _updateVersion)
                {
                    // A device of the same type is shown only when its ID matches under CANopen
                    // comparison; any other type is hidden, so only matching slave versions can be
                    // picked.
                    if (_deviceID != null && _deviceID.Type == devdesc.DeviceIdentification.Type)
                    {
                        bDoNotShowDevice = !CANHelper.CompareCANopenDeviceID(_deviceID.Id, devdesc.DeviceIdentification.Id);
                    }
                    else //enable only slave devices
                    {
                        bDoNotShowDevice = true;
                    }

                    return true;
                }
                else
                {
                    bDoNotShowDevice = false;
                }
            }
            catch
            {
                bDoNotShowDevice = false;
            }

            return false;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Reads settings in device network for device update purpose.
        /// Checks if remoted device is in device network.
        /// Checks if the 'update only device version' setting is enabled.
        /// </summary>
        /// <param name="mos"></param>
        /// <param name="doNotShowDevice"></param>
        /// <returns>false if device isn't in device network or if 'update only device version' setting is disabled</returns>
        private bool ReadDeviceUpdateSettings(IMetaObjectStub mos, out bool doNotShowDevice)
        {
            doNotShowDevice = false;

            IDeviceManagerBuffer buffer = CANNotification.SystemInstance.MasterBuffer;
            // With no buffer or an empty GUID list, no check is made and the method returns true
            // with the flags left as they are.
            if (buffer != null && buffer.DeviceGuids.Count > 0)
            {
                if (!buffer.DeviceGuids.Contains(mos.ParentObjectGuid))
                {
                    _isCANopenSlave = false;
                    doNotShowDevice = false;
                    return false; // Not in the network
                }

                //Load the device info
                _updateVersion = LocalTargetSettings.ReadUpdateOnlyDeviceVersionSetting(mos.ProjectHandle, mos.ObjectGuid);
                if (!_updateVersion)
                {
                    doNotShowDevice = false;
                    return false;
                }
                IDeviceManagerInfo info = APEnvironment.DeviceMgr.CreateInfo(mos.ProjectHandle, mos.ObjectGuid);

                IDeviceObject device = info.Object as IDeviceObject;

                if (device != null)
                {
                    if (device.DeviceIdentification.Type == CANConstants.REMOTE_DEVICE || //CANopen Slave
                        device.DeviceIdentification.Type == CANConstants.SAFE_REMOTE_DEVICE) //CANopen Safety Module
                    {
                        _deviceID = device.DeviceIdentification;
                        _isCANopenSlave = true;
                    }
                }
            }

            return true;
        }

        #endregion
    }
}
