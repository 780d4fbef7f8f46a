using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.ProfinetIO.OnlineStatus;

namespace PELTELOR.ElreVia.ProfinetIO.Data
{
    /// <summary>
    /// The configuration of one PROFINET master with the devices below it.
    /// </summary>
    internal class PNIOConfig : PNDevice
    {
        internal MasterConfig masterConfig = new MasterConfig();
        internal List<SlaveConfig> slaveDevices = new List<SlaveConfig>();
        internal Dictionary<Guid, PNIODevice> index = new Dictionary<Guid, PNIODevice>();
        internal List<DomainConfig> domainConfigs = new List<DomainConfig>();
        internal DiagManager diagManager;
        internal bool needInit = true;
        internal uint refreshCount;
        internal bool IsPlcRedundancyActive;

        /// <summary>
        /// The master or device with this station name (case does not matter), or null.
        /// </summary>
        internal PNDevice FindDevice(string stationName)
        {
            if (string.Equals(StationName, stationName, StringComparison.InvariantCultureIgnoreCase))
            {
                return this;
            }
            return slaveDevices.Find(x => string.Equals(x.StationName, stationName, StringComparison.InvariantCultureIgnoreCase));
        }

        /// <summary>
        /// The device that is or holds the object (a device, one of its modules or submodules);
        /// null when no device of this configuration does.
        /// </summary>
        internal PNIODevice GetParent(Guid objectGuid)
        {
            foreach (SlaveConfig slave in slaveDevices)
            {
                if (slave.guid == objectGuid || slave.submoduleDevices.Exists(x => x.guid == objectGuid)
                    || slave.moduleDevices.Exists(m => m.guid == objectGuid || m.submoduleDevices.Exists(x => x.guid == objectGuid)))
                {
                    return slave;
                }
            }
            return null;
        }

        /// <summary>
        /// Rebuilds the index of all devices, modules and submodules by object guid.
        /// </summary>
        internal void UpdateIndex()
        {
            index.Clear();
            index[guid] = this;
            foreach (SlaveConfig slave in slaveDevices)
            {
                index[slave.guid] = slave;
                foreach (SubmoduleConfig sub in slave.submoduleDevices)
                {
                    index[sub.guid] = sub;
                }
                foreach (ModuleConfig module in slave.moduleDevices)
                {
                    index[module.guid] = module;
                    foreach (SubmoduleConfig sub in module.submoduleDevices)
                    {
                        index[sub.guid] = sub;
                    }
                }
            }
        }
    }
}
