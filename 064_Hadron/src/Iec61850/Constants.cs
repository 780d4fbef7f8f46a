/*
 * Holds shared names for the IEC 61850 code so each string is spelled in one place.
 */
namespace Hadron.Iec61850
{
    public static class Constants
    {
        /// <summary>
        /// Each key's value matches its name except SLNIndex, whose value starts lowercase.
        /// </summary>
        public const string NodeName = "NodeName";
        public const string NodeText = "NodeText";
        public const string SLNIndex = "sLNIndex";
        public const string IEC61850ProjectDescription = "IEC61850ProjectDescription";
        public const string Server = "Server";
        public const string LogicalDevice = "LogicalDevice";
        public const string LogicalNode = "LogicalNode";
        public const string DeviceName = "DeviceName";
        /// <summary>
        /// The only integer here; the rest are strings.
        /// </summary>
        public const int IndexZeroValue = 0;

    }

}
