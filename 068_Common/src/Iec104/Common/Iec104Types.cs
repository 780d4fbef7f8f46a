/*
 * Numbers the IEC 104 information object kinds that can be bound to variables, 0 to 14, and lists
 * them once in AllTypes. The type verifier checks a binding's ObjectType against these codes and
 * uses the same number to look up the type's display text.
 */
namespace Iec104.Common
{
    /// <summary>
    /// Define the standard IEC 104 types that can be binded to ELREVIA variables.
    /// </summary>
    public static class Iec104Types
    {
        /// <summary>
        /// The values run consecutively from 0, and each type has its own value.
        /// </summary>
        public const int SinglePointInformation = 0;
        public const int DoublePointInformation = 1;
        public const int StepPositionInformation = 2;
        public const int MeasuredValueNormalized = 3;
        public const int MeasuredValueScaled = 4;
        public const int MeasuredValueFloat = 5;
        public const int IntegratedTotals = 6;
        public const int SingleCommand = 7;
        public const int DoubleCommand = 8;
        public const int RegulatingStepCommand = 9;
        public const int SettingPointCommandNormalized = 10;
        public const int SettingPointCommandScaled = 11;
        public const int SettingPointCommandFloat = 12;
        public const int BitStringInformation = 13;
        public const int BitStringCommand = 14;
        /// <summary>
        /// Group reuses the value 1 and is not one of the types, so AllTypes leaves it out.
        /// </summary>
        public const int Group = 1;

        /// <summary>
        /// Gets a read-only collection with all valid values of some IEC 104 types.
        /// </summary>
        public static System.Collections.Generic.IReadOnlyList<int> AllTypes { get; } = CreateAllTypes();

        /// <summary>
        /// Built once by the static property initializer, in the same order as the constant values
        /// 0 to 14.
        /// </summary>
        private static int[] CreateAllTypes()
        {
            return new int[]
            {
                SinglePointInformation,
                DoublePointInformation,
                StepPositionInformation,
                MeasuredValueNormalized,
                MeasuredValueScaled,
                MeasuredValueFloat,
                IntegratedTotals,
                SingleCommand,
                DoubleCommand,
                RegulatingStepCommand,
                SettingPointCommandNormalized,
                SettingPointCommandScaled,
                SettingPointCommandFloat,
                BitStringInformation,
                BitStringCommand
            };
        }
    }
}
