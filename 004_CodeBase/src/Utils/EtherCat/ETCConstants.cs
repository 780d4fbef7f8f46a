namespace Evsatro.WHSB
{
    /// <summary>
    /// Parameter ids, section, type and member names of the EtherCAT startup (SDO) parameters.
    /// </summary>
    public static class ETCConstants
    {
        /// <summary>
        /// First id of the startup parameters.
        /// </summary>
        public const uint ETC_SDO_START_ADDRESS = 0x2000;

        /// <summary>
        /// First id after the startup parameters, where the RxPDO entries begin.
        /// </summary>
        public const uint ETC_RXPDO_ENTRIES = 0x4000;

        /// <summary>
        /// Id of the parameter that holds the number of startup parameters.
        /// </summary>
        public const uint ETC_NUMBER_OF_SDO_ADDRESS = 0x1FFF;

        public const string ETC_PARAMETERSECTION_SDO = "SDO";

        public const string CAN_STRUCT_SDO = "SDOEntry";

        public const string CAN_PARAMETER_SDO_INDEX = "Index";

        public const string CAN_PARAMETER_SDO_SUBINDEX = "SubIndex";

        public const string CAN_PARAMETER_SDO_SIZE = "Size";

        public const string CAN_PARAMETER_SDO_VALUE = "Value";

        public const string CAN_PARAMETER_SDO_LINE = "Line";

        public const string CAN_PARAMETER_SDO_JUMPTOLINE = "JumpToLine";

        public const string CAN_PARAMETER_SDO_ABORTIFERROR = "AbortIfError";

        public const string CAN_PARAMETER_SDO_TRANSITION = "Transition";

        public const string CAN_PARAMETER_SDO_COMPLETE = "Complete";
    }
}
