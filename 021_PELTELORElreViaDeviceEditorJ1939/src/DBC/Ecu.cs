/*
 * Plain data holder for one ECU in a DBC import: its transmitted and point-to-point received
 * parameter groups, its identity, its preferred source address and whether it is the local ECU.
 */
namespace PELTELOR.ElreVia.DeviceEditorJ1939.DBC
{
    using System.Collections.Generic;
    using ECUPages;

    public class Ecu 
    {
        public List<ConfigParameterGroup> RxP2PParameterGroups { get; } = new List<ConfigParameterGroup>();
        public List<ConfigParameterGroup> TxParameterGroups { get; } = new List<ConfigParameterGroup>();
        public string Description { get; set; }
        public EcuName EcuName { get; set; }
        public string Name { get; set; }
        public byte PreferredAddress { get; set; }
        public bool LocalEcu { get; set; }
    }
}
