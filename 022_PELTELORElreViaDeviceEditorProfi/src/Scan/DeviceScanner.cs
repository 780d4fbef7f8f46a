using System.Collections.Generic;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceScan;

namespace PELTELOR.ElreVia.DeviceEditorProfibus.Scan
{
    /// <summary>
    /// Scans the Profibus below a master device through the host's scan service: each station
    /// found is given by its address (the scanned device's index), its ident number (the product
    /// id) and whether it is a DP master.
    /// </summary>
    internal class DeviceScanner
    {
        internal List<ScanInfo> Scan(IDeviceObject rootDevice)
        {
            List<ScanInfo> stations = new List<ScanInfo>();
            foreach (IScannedDevice device in APEnvironment.CustomScanService.Scan(rootDevice))
            {
                ScanInfo info = new ScanInfo();
                info.stationAddress = (ushort)device.Index;
                info.identNr = device.ProductID;
                info.isMaster = device.DeviceType == ModuleTypeIds.DpMaster;
                stations.Add(info);
            }
            return stations;
        }
    }
}
