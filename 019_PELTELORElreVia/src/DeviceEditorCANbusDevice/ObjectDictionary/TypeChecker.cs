/*
 * Decides whether a text value is acceptable for a CANopen data type. Empty text passes, formula
 * detection runs first, and a formula is accepted only when the caller allows one. Plain values
 * are parsed as decimal or "16#"-prefixed hex and range-checked for the integer types, parsed as
 * floating point for the real types, or accepted or rejected outright for the other types.
 * Exceptions, out-of-range booleans and types without a case all end in false.
 */
using System;
using System.Linq;
using PELTELOR.ElreVia.CANopenCommon;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.DeviceEditorCANbusDevice.ObjectDictionary
{
    public static class TypeChecker
    {
        public static bool CheckType(string stValue, DataTypes eDataType, bool bFormulaAllowed)
        {
            try
            {
                if (string.IsNullOrEmpty(stValue)) return true;

                // A valid formula returns true when allowed without any type check; an invalid one
                // is rejected even when formulas are allowed.
                bool isFormula = COBIDFormulaParser.NeedsCalculation(stValue, out bool isInvalid);

                if ((isFormula && !bFormulaAllowed) || isInvalid)
                {
                    return false;
                }
                if (!isFormula)
                {
                    switch (eDataType)
                    {
                        case DataTypes.BOOLEAN:
                            long bytemp;
                            // Only 0 or 1 is accepted, in decimal or "16#" hex; "16#1" passes. "2"
                            // parses but breaks out of the switch and reaches the final return
                            // false.
                            if (stValue.StartsWith("16#"))  // Hex
                            {
                                if (!long.TryParse(stValue.Substring(3), System.Globalization.NumberStyles.HexNumber, null, out bytemp))
                                {
                                    return false;
                                }
                            }
                            else if (!long.TryParse(stValue, out bytemp))
                            {
                                return false;
                            }
                            if ((bytemp != 0) && (bytemp != 1))
                            {
                                break;
                            }
                            return true;

                        case DataTypes.INTEGER8:
                        case DataTypes.INTEGER16:
                        case DataTypes.INTEGER24:
                        case DataTypes.INTEGER32:
                        case DataTypes.INTEGER40:
                        case DataTypes.INTEGER48:
                        case DataTypes.INTEGER56:
                        case DataTypes.INTEGER64:
                            long lTemp;
                            // Only the "16#" prefix marks hex, so "0x10" goes to the decimal
                            // parse, fails and returns false.
                            if (stValue.StartsWith("16#"))  // Hex
                            {
                                if (!long.TryParse(stValue.Substring(3), System.Globalization.NumberStyles.HexNumber, null, out lTemp))
                                {
                                    return false;
                                }
                            }
                            else if (!long.TryParse(stValue, out lTemp))
                            {
                                return false;
                            }

                            // The parsed long is compared against signed limits of the given
                            // width; for INTEGER24 that is −8388608 to 8388607, with the wider odd
                            // widths compared as doubles via Math.Pow.
                            switch (eDataType)
                            {
                                case DataTypes.INTEGER8:
                                    return !((lTemp < -128L) || (lTemp > 0x7FL));
                                case DataTypes.INTEGER16:
                                    return !((lTemp < -32768L) || (lTemp > 0x7FFFL));
                                case DataTypes.INTEGER24:
                                    return !((lTemp < -Math.Pow(2, 23)) || (lTemp > Math.Pow(2, 23) - 1));
                                case DataTypes.INTEGER32:
                                    return !((lTemp < -2147483648L) || (lTemp > 0x7FFFFFFFL));
                                case DataTypes.INTEGER40:
                                    return !((lTemp < -Math.Pow(2, 39)) || (lTemp > Math.Pow(2, 39) - 1));
                                case DataTypes.INTEGER48:
                                    return !((lTemp < -Math.Pow(2, 47)) || (lTemp > Math.Pow(2, 47) - 1));
                                case DataTypes.INTEGER56:
                                    return !((lTemp < -Math.Pow(2, 55)) || (lTemp > Math.Pow(2, 55) - 1));
                                case DataTypes.INTEGER64:
                                    return !((lTemp < long.MinValue) || (lTemp > long.MaxValue));
                            }
                            break;

                        case DataTypes.UNSIGNED8:
                        case DataTypes.UNSIGNED16:
                        case DataTypes.UNSIGNED24:
                        case DataTypes.UNSIGNED32:
                        case DataTypes.UNSIGNED40:
                        case DataTypes.UNSIGNED48:
                        case DataTypes.UNSIGNED56:
                        case DataTypes.UNSIGNED64:
                            ulong uTemp;
                            // A negative text such as "-1" fails the unsigned parse and returns
                            // false. "16#100" parses to 256, which exceeds 0xFF for UNSIGNED8 and
                            // returns false.
                            if (stValue.StartsWith("16#"))  // Hex
                            {
                                if (!ulong.TryParse(stValue.Substring(3), System.Globalization.NumberStyles.HexNumber, null, out uTemp))
                                {
                                    return false;
                                }
                            }
                            else if (!ulong.TryParse(stValue, out uTemp))
                            {
                                return false;
                            }

                            switch (eDataType)
                            {
                                case DataTypes.UNSIGNED8:
                                    return !((uTemp < 0) || (uTemp > 0xFF));
                                case DataTypes.UNSIGNED16:
                                    return !((uTemp < 0) || (uTemp > 0xFFFF));
                                case DataTypes.UNSIGNED24:
                                    return !((uTemp < 0) || (uTemp > Math.Pow(2, 24) - 1));
                                case DataTypes.UNSIGNED32:
                                    return !((uTemp < 0) || (uTemp > 0xFFFFFFFFL));
                                case DataTypes.UNSIGNED40:
                                    return !((uTemp < 0) || (uTemp > Math.Pow(2, 40) - 1));
                                case DataTypes.UNSIGNED48:
                                    return !((uTemp < 0) || (uTemp > Math.Pow(2, 48) - 1));
                                case DataTypes.UNSIGNED56:
                                    return !((uTemp < 0) || (uTemp > Math.Pow(2, 56) - 1));
                                case DataTypes.UNSIGNED64:
                                    return !((uTemp < 0) || (uTemp > ulong.MaxValue));
                            }
                            break;

                        case DataTypes.VISIBLE_STRING:
                            // The converted string is not used. If the call throws, the catch
                            // below turns that into false, and when no converter is available the
                            // value is accepted.
                            IConverterFromIEC2 converterFromIec = APEnvironment.LanguageModelMgr.GetConverterFromIEC() as IConverterFromIEC2;
                            converterFromIec?.GetSingleByteString(stValue);
                            return true;
                        case DataTypes.OCTET_STRING:
                            return true;
                        case DataTypes.UNICODE_STRING:
                            return true;
                        // Time and domain values are always rejected as plain text.
                        case DataTypes.TIME_OF_DAY:
                            return false;
                        case DataTypes.TIME_DIFFERENCE:
                            return false;
                        case DataTypes.DOMAIN:
                            return false;
                        case DataTypes.REAL32:
                            float fTemp;
                            // Any comma is rejected first, so "1,5" fails whatever the culture,
                            // while "1.5" is left to float.TryParse.
                            return (!stValue.Contains(',') && float.TryParse(stValue, out fTemp));
                        case DataTypes.REAL64:
                            double dTemp;
                            return (!stValue.Contains(',') && double.TryParse(stValue, out dTemp));
                    }
                }
                else
                {
                    // Reached only for a valid formula when formulas are allowed.
                    return true;
                }
            }
            catch { }
            // Also reached by breaking out of the type switch and by any exception caught above.
            return false;
        }
    }
}
