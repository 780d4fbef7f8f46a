using System.Globalization;
using System.Resources;

namespace TargetWizard
{
    /// <summary>
    /// Access to the texts of Strings.resx.
    /// </summary>
    internal static class Strings
    {
        private static ResourceManager resourceManager;

        internal static ResourceManager ResourceManager => resourceManager ??= new ResourceManager("TargetWizard.Strings", typeof(Strings).Assembly);

        internal static CultureInfo Culture { get; set; }

        internal static string GetPouGroups_MainGroup => ResourceManager.GetString("GetPouGroups_MainGroup", Culture);

        internal static string GetPouGroups_MainGroupInfo => ResourceManager.GetString("GetPouGroups_MainGroupInfo", Culture);

        internal static string EthernetInterfaceText => ResourceManager.GetString("EthernetInterfaceText", Culture);

        internal static string SerialInterfaceText => ResourceManager.GetString("SerialInterfaceText", Culture);

        internal static string CanInterfaceText => ResourceManager.GetString("CanInterfaceText", Culture);

        internal static string MemoryCardInterfaceText => ResourceManager.GetString("MemoryCardInterfaceText", Culture);

        internal static string UsbPortText => ResourceManager.GetString("UsbPortText", Culture);

        internal static string SDI12InterfaceText => ResourceManager.GetString("SDI12InterfaceText", Culture);

        internal static string DigitalInputText => ResourceManager.GetString("DigitalInputText", Culture);

        internal static string DigitalOutputText => ResourceManager.GetString("DigitalOutputText", Culture);

        internal static string AnalogInputViText => ResourceManager.GetString("AnalogInputViText", Culture);

        internal static string AnalogInputIText => ResourceManager.GetString("AnalogInputIText", Culture);

        internal static string AnalogInputRtdTex => ResourceManager.GetString("AnalogInputRtdTex", Culture);

        internal static string AnalogOutputViText => ResourceManager.GetString("AnalogOutputViText", Culture);
    }
}
