/*
 * Scans the given devices of a project and keeps the largest number of transmit SRDOs and the
 * largest number of receive SRDOs that any single safety CAN device among them defines.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.Safety.ObjectDictionary;
using PELTELOR.ElreVia.CANopenCommon;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Engine;
using PELTELOR.ElreVia.DeviceEditorCANbusDevice.ObjectDictionary;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.Safety
{
    public class SRDOStatistics
    {
        public uint MaxRxSRDOCount { get; }
        public uint MaxTxSRDOCount { get; }
        public SRDOStatistics(int ProjectHandle, ICollection<Guid> lDeviceGuids)
        {
            foreach (var deviceGuid in lDeviceGuids)
            {
                IDeviceObject obj = DeviceObjectHelper.GetDeviceObject(APEnvironment.ObjectMgr.GetObjectToRead(ProjectHandle, deviceGuid));
                // Devices that cannot be read, or that have no safety connector or CAN connector,
                // are skipped; if every device is skipped, both maxima stay 0.
                if (obj != null && ConfigHelper.GetCANDeviceSafetyConnector(obj) != null)
                {
                    IConnector con = ConfigHelper.GetCANDeviceConnector(obj);
                    if (con != null)
                    {
                        CANObjectDictionary config = new CANObjectDictionary();
                        config.LoadFromConfig(con);

                        var srdoInfo = new SRDOInfo(config);
                        // The two maxima are taken independently, so the Tx and Rx values may come
                        // from different devices.
                        MaxTxSRDOCount = Math.Max(MaxTxSRDOCount, srdoInfo.uiNrOfTxSRDOs);
                        MaxRxSRDOCount = Math.Max(MaxRxSRDOCount, srdoInfo.uiNrOfRxSRDOs);
                    }
                }
            }
        }
    }
}
