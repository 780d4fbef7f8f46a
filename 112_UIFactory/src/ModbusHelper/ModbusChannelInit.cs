namespace ModbusHelper
{
    /// <summary>
    /// The init parameter of a Modbus master (a value written once at start-up): its parameter
    /// type and the identifiers of its sub-elements.
    /// </summary>
    public static class ModbusChannelInit
    {
        public const string ParameterType = "ModbusChannelInit";

        public const string FunctionCode = "FunctionCode";

        public const string WriteOffset = "WriteOffset";

        public const string WriteLength = "WriteLength";

        public const string InitValue = "InitValue";
    }
}
