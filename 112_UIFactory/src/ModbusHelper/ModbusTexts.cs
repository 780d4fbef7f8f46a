namespace ModbusHelper
{
    using System.Collections.Generic;

    /// <summary>
    /// The texts shown for the coded values of a Modbus channel.
    /// </summary>
    public static class ModbusTexts
    {
        private static readonly Dictionary<string, string> FunctionCodes = new Dictionary<string, string>
        {
            { "1", "Read Coils (Function Code 01)" },
            { "2", "Read Discrete Inputs (Function Code 02)" },
            { "3", "Read Holding Registers (Function Code 03)" },
            { "4", "Read Input Registers (Function Code 04)" },
            { "5", "Write Single Coil (Function Code 05)" },
            { "6", "Write Single Register (Function Code 06)" },
            { "15", "Write Multiple Coils (Function Code 15)" },
            { "16", "Write Multiple Registers (Function Code 16)" },
            { "23", "Read/Write Multiple Registers (Function Code 23)" },
        };

        private static readonly Dictionary<string, string> ErrorHandlings = new Dictionary<string, string>
        {
            { "0", "Keep last value" },
            { "1", "Set to zero" },
        };

        /// <summary>
        /// An unknown code is shown as it is.
        /// </summary>
        public static string GetFunctionCodeText(string functionCode)
        {
            return Lookup(FunctionCodes, functionCode);
        }

        public static string GetErrorHandlingText(string errorHandling)
        {
            return Lookup(ErrorHandlings, errorHandling);
        }

        /// <summary>
        /// Trigger "5" is cyclic, shown with the cycle time when one is given; another trigger is
        /// shown as it is.
        /// </summary>
        public static string GetTriggerText(string trigger, string cycleTime)
        {
            switch (trigger)
            {
                case "5":
                    return string.IsNullOrEmpty(cycleTime) ? "Cyclic" : string.Format("Cyclic, t#{0}ms", cycleTime);
                default:
                    return trigger ?? string.Empty;
            }
        }

        private static string Lookup(Dictionary<string, string> texts, string code)
        {
            string text;
            return code != null && texts.TryGetValue(code, out text) ? text : code ?? string.Empty;
        }
    }
}
