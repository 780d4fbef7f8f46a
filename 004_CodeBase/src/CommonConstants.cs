/*
 * Shared constant names for the IO mapping global variable list and for the IEC 61850 generated
 * folder, task, program and variable list, plus two fixed device identifiers.
 */
namespace CodeBase
{
    public static class CommonConstants
    {
        public const string IOMappingGvlName = "IOCONFIG_GLOBALS_MAPPING";
        public const string Iec61850ServerDeviceId = "160E 0001";
        public const string Iec61850Folder = "IEC61850 Generated POUs";
        public const string Iec61850TaskName = "IEC61850Task";
        public const string Iec61850ProgramName = "IEC61850_ServerPRG";
        public const string Iec61850GvlName = "IEC61850_Generated_GVL";
        public const string MmsClientDeviceId = "160E 1850";
    }
}
