/*
 * Key names for reading target settings. There are two section names, three interface-config
 * subsection names, and single setting keys for interface counts, fail mode, redundancy, instance
 * limits, control centers, IEC 61850, feature enables and defaults.
 */
namespace CodeBase
{
    public static class TargetSettings
    {
        public const string MasterToolConfigurationSectionName = "mastertool_configuration";
        public const string DeviceConfigurationSectionName = "deviceconfiguration";

        public const string EthernetExtentionInterfacesSubsectionName = "ethernet_extension_interface_config";
        public const string ProfibusExtentionInterfaceSubsectionName = "profibus_extension_interface_config";
        public const string CpuEthenetConfigSubsectionName = "cpu_ethernet_interface_config";

        public const string MaxInterfacesSettingName = "max_interfaces";
        public const string HasFailModeSettingName = "has_fail_mode";
        public const string HasRedundancySettingName = "has_redundancy";

        /// <summary>
        /// These are per-interface instance limits. The totals below leave out "Per" in both the
        /// identifier and the key string.
        /// </summary>
        public const string MaxInstancesPerEthernetSettingName = "max_instances_per_ethernet";
        public const string MaxInstancesPerSerialSettingName = "max_instances_per_serial";
        public const string MaxInstancesPerCpuSettingName = "max_instances_cpu";

        public const string MaxInstancesEthernetSettingName = "max_instances_ethernet";
        public const string MaxInstancesSerialSettingName = "max_instances_serial";

        public const string MaxControlCentersSettingName = "max_control_centers";
        public const string MaxIec61850SettingName = "max_iec_61850";

        public const string ModuleConnectionsEnableName = "module_connections_enable";
        public const string LibraryRepositoryEnableName = "library_repository_enable";

        /// <summary>
        /// This identifier has no SettingName suffix, but its value is used as a setting key like
        /// the others.
        /// </summary>
        public const string SupportsRacksWithoutHotswap = "supports_racks_without_hotswap";
        /// <summary>
        /// This key uses a hyphen and mixed case, unlike the other lowercase underscore keys. Copy
        /// it exactly as written.
        /// </summary>
        public const string MotorolaBitfield = "Motorola-bitfields";
        public const string MainTaskDefaultInterval = "main_task_default_interval";
    }
}
