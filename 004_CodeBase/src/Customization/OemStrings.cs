namespace CodeBase.Customization
{
    /// <summary>
    /// String constants used by Oem Wizard.
    /// </summary>
    public static class OemStrings
    {
        /// <summary>Oem wizard already has behavioral hooks to messages. OEM could change and setup the message using this variable on xml.</summary>
        public const string BehavioralHooksIPChangeWarning = "BehavioralHooks_IpChangeWarning";

        /// <summary>Oem wizard already has behavioral hooks to messages.  OEM could change and setup the message using this variable on xml.</summary>
        public const string BehavioralHooksLoginAtActivePlc = "BehavioralHooks_LoginAtActivePlc";

        /// <summary>Oem wizard already has behavioral hooks to messages.  OEM could change and setup the message using this variable on xml.</summary>
        public const string ClusterConfigurationNotSupported = "ClusterConfiguration_NotSupported";

        /// <summary>Oem wizard already has behavioral hooks to messages.  OEM could change and setup the message using this variable on xml.</summary>
        public const string ClusterConfigurationConfirmationMessage = "ClusterConfiguration_ConfirmationMessage";

        /// <summary>Oem wizard already has behavioral hooks to messages.  OEM could change and setup the message using this variable on xml.</summary>
        public const string ClusterConfigurationNotMatch = "ClusterConfiguration_NotMatch";

        /// <summary>Oem wizard already has behavioral hooks to messages.  OEM could change and setup the message using this variable on xml.</summary>
        public const string CustomizedLoginNoActivePlc = "CustomizedLogin_NoActivePLC";

        /// <summary>Oem wizard already has behavioral hooks to messages.  OEM could change and setup the message using this variable on xml.</summary>
        public const string CustomizedLoginPleaseWait = "CustomizedLogin_PleaseWait";

        /// <summary>Oem wizard already has behavioral hooks to messages.  OEM could change and setup the message using this variable on xml.</summary>
        public const string CustomizedLoginProjectDiffInPlc = "CustomizedLogin_ProjectDiffInPLC";

        /// <summary>Oem wizard already has behavioral hooks to messages.  OEM could change and setup the message using this variable on xml.</summary>
        public const string CustomizedLoginRedundantProjectXCPUNonRedundant = "CustomizedLogin_RedundantProjectXCPUNonRedundant";

        /// <summary>Oem wizard already has behavioral hooks to messages.  OEM could change and setup the message using this variable on xml.</summary>
        public const string CustomizedLoginSimpleProjectXCPURedundant = "CustomizedLogin_SimpleProjectXCPURedundant";

        /// <summary>Oem wizard already has behavioral hooks to messages.  OEM could change and setup the message using this variable on xml.</summary>
        public const string CustomizedStopActivePlcWithRedundancyPanel = "CustomizedStop_ActivePlc_WithRedundancyPanel";

        /// <summary>Oem wizard already has behavioral hooks to messages.  OEM could change and setup the message using this variable on xml.</summary>
        public const string CustomizedStopActivePlcWithoutRedundancyPanel = "CustomizedStop_ActivePlc_WithoutRedundancyPanel";

        /// <summary>Oem wizard already has behavioral hooks to messages.  OEM could change and setup the message using this variable on xml.</summary>
        public const string EthernetIPActive = "Ethernet_IPActive";

        /// <summary>Oem wizard already has behavioral hooks to messages.  OEM could change and setup the message using this variable on xml.</summary>
        public const string EthernetIPNonActive = "Ethernet_IPNonActive";

        /// <summary>Oem wizard already has behavioral hooks to messages.  OEM could change and setup the message using this variable on xml.</summary>
        public const string EthernetIP = "Ethernet_IP";

        /// <summary>Oem wizard already has behavioral hooks to messages.  OEM could change and setup the message using this variable on xml.</summary>
        public const string EthernetIPA = "Ethernet_IPA";

        /// <summary>Oem wizard already has behavioral hooks to messages.  OEM could change and setup the message using this variable on xml.</summary>
        public const string EthernetIPAActive = "Ethernet_IPAActive";

        /// <summary>Oem wizard already has behavioral hooks to messages.  OEM could change and setup the message using this variable on xml.</summary>
        public const string EthernetIPANonActive = "Ethernet_IPANonActive";

        /// <summary>Oem wizard already has behavioral hooks to messages.  OEM could change and setup the message using this variable on xml.</summary>
        public const string EthernetIPB = "Ethernet_IPB";

        /// <summary>Oem wizard already has behavioral hooks to messages.  OEM could change and setup the message using this variable on xml.</summary>
        public const string EthernetIPBActive = "Ethernet_IPBActive";

        /// <summary>Oem wizard already has behavioral hooks to messages.  OEM could change and setup the message using this variable on xml.</summary>
        public const string EthernetIPBNonActive = "Ethernet_IPBNonActive";

        /// <summary>Oem wizard already has behavioral hooks to messages.  OEM could change and setup the message using this variable on xml.</summary>
        public const string ProjectConstraintsVerifierVersionWarning = "ProjectConstraintsVerifier_VersionWarning";

        /// <summary>
        /// Unlike the message keys above, these keys are spelled exactly like their member names.
        /// </summary>
        public const string EngineeringPrgComment = "EngineeringPrgComment";

        public const string AlarmPrgComment = "AlarmPrgComment";
    }
}
