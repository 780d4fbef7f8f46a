/*
 * Holds a helper for the online expression interpreter that turns a TypeClass into the keyword
 * used to assemble a conversion function name. Only the elementary types listed in the switch have
 * such a name, and every other class is rejected.
 */
using System;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.OnlineExpressionInterpreter
{
    internal static class Utilities
    {
        /// <summary>
        /// The type's name as the IEC conversion functions write it, as INT in INT_TO_REAL.
        /// </summary>
        internal static string GetTypeNameForConversionFunction(TypeClass typeClass)
        {
            switch (typeClass)
            {
                case TypeClass.T_BOOL: return "BOOL";
                case TypeClass.T_BYTE: return "BYTE";
                case TypeClass.T_WORD: return "WORD";
                case TypeClass.T_DWORD: return "DWORD";
                case TypeClass.T_LWORD: return "LWORD";
                case TypeClass.T_SINT: return "SINT";
                case TypeClass.T_INT: return "INT";
                case TypeClass.T_DINT: return "DINT";
                case TypeClass.T_LINT: return "LINT";
                case TypeClass.T_USINT: return "USINT";
                case TypeClass.T_UINT: return "UINT";
                case TypeClass.T_UDINT: return "UDINT";
                case TypeClass.T_ULINT: return "ULINT";
                case TypeClass.T_REAL: return "REAL";
                case TypeClass.T_LREAL: return "LREAL";
                case TypeClass.T_STRING: return "STRING";
                case TypeClass.T_WSTRING: return "WSTRING";
                case TypeClass.T_TIME: return "TIME";
                // The time-of-day and date-and-time classes map to the short keywords TOD and DT,
                // not to long forms. For example, T_TIMEOFDAY gives TOD, as in TOD_TO_DT.
                case TypeClass.T_TIMEOFDAY: return "TOD";
                case TypeClass.T_DATE: return "DATE";
                case TypeClass.T_DATEANDTIME: return "DT";
                case TypeClass.T_LTIME: return "LTIME";
                // Every type class not listed above throws ArgumentException naming typeClass, so
                // no conversion name can be built for it.
                default: throw new ArgumentException("No conversion function converts " + typeClass + ".", "typeClass");
            }
        }
    }
}
