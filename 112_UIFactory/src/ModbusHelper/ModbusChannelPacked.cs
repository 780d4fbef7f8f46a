namespace ModbusHelper
{
    /// <summary>
    /// The packed channel parameter of a Modbus master: its parameter type and the identifiers of
    /// its sub-elements.
    /// </summary>
    public static class ModbusChannelPacked
    {
        public const string ParameterType = "ModbusChannelPacked";

        public const string FunctionCode = "FunctionCode";

        public const string Trigger = "Trigger";

        public const string CycleTime = "CycleTime";

        public const string ReadOffset = "ReadOffset";

        public const string ReadLength = "ReadLength";

        public const string ErrorHandling = "ErrorHandling";

        public const string WriteOffset = "WriteOffset";

        public const string WriteLength = "WriteLength";
    }
}
