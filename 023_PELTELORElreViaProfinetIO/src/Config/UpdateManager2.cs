/*
 * Works on PROFINET devices through the host's object and device managers: checks whether a device
 * or a description carries a PNIO2 connector, runs the host's update-device command, and writes a
 * saved PNIOConfig back into the project. Every write goes through Modify, which takes the object
 * for changing, resolves the connector with a caller's function and always hands the object back.
 * RestoreConfig drives the write-back: the master first, then each device with its identification
 * and parameters.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ProfinetIO.Data;

namespace PELTELOR.ElreVia.ProfinetIO.Config
{
    /// <summary>
    /// Moves PROFINET devices to their PNIO2 descriptions and writes the configuration that was
    /// saved before a description update back into the updated devices.
    /// </summary>
    internal class UpdateManager2
    {
        /// <summary>
        /// The host's update-device command.
        /// </summary>
        private static readonly Guid UpdateDeviceCommandGuid = new Guid("{361c88a2-559e-4893-9fc5-c2fc635dcbc4}");

        private static ConfigManager ConfigManager
        {
            get { return APEnvironment.ConfigController.ConfigManager; }
        }

        /// <summary>
        /// True as soon as one PROFINET child connector of the device's object passes
        /// CheckPNIO2Config; no such connector gives false.
        /// </summary>
        internal bool CheckHasPNIO2Connector(int projectHandle, SlaveConfig slaveConfig)
        {
            IDeviceManagerInfo info = APEnvironment.DeviceMgr.CreateInfo(projectHandle, slaveConfig.guid);
            foreach (IConnector connector in info.FindConnectors((int)ConnectorClass.PROFINET, ConnectorRole.Child))
            {
                if (ConfigManager.CheckPNIO2Config(connector))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Same test on a description's connectors; deviceID is not used, and null Connectors gives
        /// false.
        /// </summary>
        internal bool CheckIsPNIO2Devdesc(IDeviceIdentification deviceID, IDeviceDescription deviceDescription)
        {
            if (deviceDescription.Connectors != null)
            {
                foreach (IConnector connector in deviceDescription.Connectors)
                {
                    if (connector.ModuleType == (int)ConnectorClass.PROFINET && ConfigManager.CheckPNIO2Config(connector))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// A PNIO2 description is made by importing the device's GSDML file again, which the
        /// GSDML importer does; without it no new description can be had.
        /// </summary>
        internal bool TryReImport(int projectHandle, SlaveConfig slaveConfig, bool silent)
        {
            return false;
        }

        internal static void UpdateDevdesc(int projectHandle, Guid objectGuid, IDeviceIdentification deviceID)
        {
            ICommand update = ComponentManager.Singleton.CreateInstance<ICommand>(UpdateDeviceCommandGuid);
            // Argument order: project handle, device type, device ID, version, the optional "-M="
            // module ID, and the object guid last; numbers use the current culture, so handle 7
            // and type 4 give "7" and "4".
            List<string> args = new List<string> { projectHandle.ToString(CultureInfo.CurrentCulture), deviceID.Type.ToString(CultureInfo.CurrentCulture), deviceID.Id, deviceID.Version };
            // Only module identifications add the module argument, so a plain device
            // identification sends five arguments.
            IModuleIdentification moduleID = deviceID as IModuleIdentification;
            if (moduleID != null)
            {
                args.Add("-M=" + moduleID.ModuleId);
            }
            args.Add(objectGuid.ToString());
            update.ExecuteBatch(args.ToArray());
        }

        /// <summary>
        /// Writes the saved station names of the master and its devices back.
        /// </summary>
        internal void RestoreConfig(int projectHandle, Guid masterGuid, PNIOConfig pnConfig)
        {
            // An empty saved station name skips the master entirely, while every device is written
            // whatever its values.
            if (!string.IsNullOrEmpty(pnConfig.masterConfig.StationName))
            {
                ConfigManager.UpdateMasterConfig(projectHandle, masterGuid, pnConfig.masterConfig);
            }
            foreach (SlaveConfig slaveConfig in pnConfig.slaveDevices)
            {
                UpdateSlaveConfig(projectHandle, slaveConfig, slaveConfig.deviceID);
            }
        }

        internal void UpdateSlaveConfig(int projectHandle, SlaveConfig slaveConfig, IDeviceIdentification deviceID)
        {
            Modify(projectHandle, slaveConfig.guid, info => ConfigManager.GetSlaveChildConnector(info), connector =>
            {
                SlaveIdentification identification = new SlaveIdentification();
                identification.StationName = slaveConfig.StationName;
                if (Array.Exists(slaveConfig.PNIODeviceID.IPAddress, b => b != 0))
                {
                    identification.IPAddress = new System.Net.IPAddress(slaveConfig.PNIODeviceID.IPAddress).ToString();
                }
                SlaveData.UpdateSlaveIdentification(connector, identification);
                // Identification is written before the timing parameters, both on the same
                // connector within one Modify.
                SlaveData.SaveSlaveParameters(connector, slaveConfig.slaveParams);
            });
        }

        internal void UpdateModuleConfig(int projectHandle, ModuleConfig moduleConfig, IDeviceIdentification deviceID)
        {
            // Only the slot number is written; deviceID is not used.
            Modify(projectHandle, moduleConfig.guid, info => ConfigManager.GetModuleChildConnector(info), connector =>
                ModuleData.UpdateSlotNumber(connector, moduleConfig.module.slotNumber));
        }

        /// <summary>
        /// success turns true only when a connector was found and write returned without throwing;
        /// in every case the finally block gives the object to SetObject with that flag, so a
        /// missing connector or an exception still hands it back, with false.
        /// </summary>
        private static void Modify(int projectHandle, Guid objectGuid, Func<IDeviceManagerInfo, IConnector> getConnector, Action<IConnector> write)
        {
            IMetaObject meta = APEnvironment.ObjectMgr.GetObjectToModify(projectHandle, objectGuid);
            bool success = false;
            try
            {
                IConnector connector = getConnector(APEnvironment.DeviceMgr.CreateInfo(meta.Object));
                if (connector != null)
                {
                    write(connector);
                    success = true;
                }
            }
            finally
            {
                APEnvironment.ObjectMgr.SetObject(meta, success, null);
            }
        }
    }
}
