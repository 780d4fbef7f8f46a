/*
 * Holds constant slash-separated paths under "Information" that name the interface, I/O-channel
 * and feature entries of target information, plus the bare "Features" element name.
 */
using CodingIntegrityHelpers;

using PELTELOR.ElreVia.Core.Device;

namespace TargetWizard.TargetPages.SelectTargetPage.Factories
{
    public static class TargetInfoRepository
    {
        /// <summary>
        /// Interface keys share the Information/Interfaces prefix, and each one ends in the
        /// interface name.
        /// </summary>
        public const string EthernetKey = "Information/Interfaces/Ethernet";
        public const string SerialKey = "Information/Interfaces/Serial";
        public const string CANKey = "Information/Interfaces/CAN";
        public const string MemoryCardKey = "Information/Interfaces/MemoryCard";
        public const string USBKey = "Information/Interfaces/USB";
        public const string SDI12Key = "Information/Interfaces/SDI12";
        /// <summary>
        /// Channel keys sit under Information/IoChannels instead, and each one ends in the channel
        /// type.
        /// </summary>
        public const string DigitalInputKey = "Information/IoChannels/DigitalInput";
        public const string DigitalOutputDOTKey = "Information/IoChannels/DigitalOutput-DOT";
        public const string AnalogInputsVIKey = "Information/IoChannels/AnalogInputs-VI";
        public const string AnalogInputsIKey = "Information/IoChannels/AnalogInputs-I";
        public const string AnalogIntputsRTDKey = "Information/IoChannels/AnalogIntputs-RTD";
        public const string AnalogOutputsVIKey = "Information/IoChannels/AnalogOutputs-VI";
        public const string FeaturesKey = "Information/Features";
        /// <summary>
        /// Equals the last segment of FeaturesKey; it is the element name alone, without the path.
        /// </summary>
        public const string FeaturesName = "Features";
    }
}
