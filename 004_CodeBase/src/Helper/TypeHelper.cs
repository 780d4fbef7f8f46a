/*
 * Static helpers for IEC-style type names such as SINT, LREAL or STRING(n), and for text forms of
 * values used in property editing. VerifyIsValidChar and VerifyIsValidValue both use
 * VerifyNumberStyle to choose how to read a value: a type name containing "REAL" is read as a
 * floating-point number, and any other name as an integer. Integer range types are checked with
 * decimal arithmetic, including enum-typed properties after their names are turned into numbers,
 * while REAL-style types are checked with double arithmetic. Other helpers convert the bracketed,
 * comma-separated address form and the dotted time-zone form to and from their usual text, and
 * compare array dimension lists.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Net;
using System.Reflection;
using System.Text.RegularExpressions;
using PELTELOR.ElreVia.Core.LanguageModel;
using DeviceBinding;

namespace CodeBase.Helper
{
    public static class TypeHelper
    {
        /// <summary>
        /// Used as the length limit when a string type carries no "(n)" suffix. It is kept as text
        /// because it goes through the same int.TryParse as a length cut out of "STRING(n)".
        /// </summary>
        private const string StringDefaultLength = "80";

        [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters",
            Justification = "Out parameter needed to return a value and a bool to informing if was converted successfully")]
        public static bool ConvertStringToDecimal(string type, string value, out decimal result)
        {
            // The number style comes from the type name. For example, "LREAL" gives Float, so
            // "1.5E3" parses to 1500. "DINT" gives Integer, so "1.5" fails and result is zero.
            return ConvertStringToDecimal(VerifyNumberStyle(type), value, out result);
        }

        [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters", Justification = "Out parameter needed to return two values")]
        public static bool GetLimitsOfNumberByType(string type, out string minValue, out string maxValue)
        {
            // Both limits start as "0", so callers get defined strings even when an unknown type
            // makes the method return false.
            minValue = decimal.Zero.ToString(CultureInfo.InvariantCulture);
            maxValue = decimal.Zero.ToString(CultureInfo.InvariantCulture);

            // Matching ignores case, so "dint" selects the DINT limits. Unlisted names, STRING
            // included, fall to default and return false with both limits "0".
            switch(type.ToUpperInvariant())
            {
                case "SINT":
                    minValue = sbyte.MinValue.ToString(CultureInfo.InvariantCulture);
                    maxValue = sbyte.MaxValue.ToString(CultureInfo.InvariantCulture);
                    break;
                case "INT":
                    minValue = short.MinValue.ToString(CultureInfo.InvariantCulture);
                    maxValue = short.MaxValue.ToString(CultureInfo.InvariantCulture);
                    break;
                case "DINT":
                    minValue = int.MinValue.ToString(CultureInfo.InvariantCulture);
                    maxValue = int.MaxValue.ToString(CultureInfo.InvariantCulture);
                    break;
                case "LINT":
                    minValue = long.MinValue.ToString(CultureInfo.InvariantCulture);
                    maxValue = long.MaxValue.ToString(CultureInfo.InvariantCulture);
                    break;

                // Unsigned types map to the unsigned .NET types of the same width, so each minimum
                // is "0".
                case "USINT":
                    minValue = byte.MinValue.ToString(CultureInfo.InvariantCulture);
                    maxValue = byte.MaxValue.ToString(CultureInfo.InvariantCulture);
                    break;
                case "UINT":
                    minValue = ushort.MinValue.ToString(CultureInfo.InvariantCulture);
                    maxValue = ushort.MaxValue.ToString(CultureInfo.InvariantCulture);
                    break;
                case "UDINT":
                    minValue = uint.MinValue.ToString(CultureInfo.InvariantCulture);
                    maxValue = uint.MaxValue.ToString(CultureInfo.InvariantCulture);
                    break;
                case "ULINT":
                    minValue = ulong.MinValue.ToString(CultureInfo.InvariantCulture);
                    maxValue = ulong.MaxValue.ToString(CultureInfo.InvariantCulture);
                    break;

                case "REAL":
                    minValue = float.MinValue.ToString(CultureInfo.InvariantCulture);
                    maxValue = float.MaxValue.ToString(CultureInfo.InvariantCulture);
                    break;
                case "LREAL":
                    // Round-trip text, so the limits parse back as double; the shorter text lies
                    // beyond double.MaxValue and does not parse.
                    minValue = double.MinValue.ToString("R", CultureInfo.InvariantCulture);
                    maxValue = double.MaxValue.ToString("R", CultureInfo.InvariantCulture);
                    break;

                // The bit-string types BYTE to LWORD get the same limits as USINT to ULINT of the
                // same width.
                case "BYTE":
                    minValue = byte.MinValue.ToString(CultureInfo.InvariantCulture);
                    maxValue = byte.MaxValue.ToString(CultureInfo.InvariantCulture);
                    break;
                case "WORD":
                    minValue = ushort.MinValue.ToString(CultureInfo.InvariantCulture);
                    maxValue = ushort.MaxValue.ToString(CultureInfo.InvariantCulture);
                    break;
                case "DWORD":
                    minValue = uint.MinValue.ToString(CultureInfo.InvariantCulture);
                    maxValue = uint.MaxValue.ToString(CultureInfo.InvariantCulture);
                    break;
                case "LWORD":
                    minValue = ulong.MinValue.ToString(CultureInfo.InvariantCulture);
                    maxValue = ulong.MaxValue.ToString(CultureInfo.InvariantCulture);
                    break;

                default:
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Returns the width in bytes of a numeric TypeClass, for example LReal gives 8 and Word
        /// gives 2. Any TypeClass not listed returns -1.
        /// </summary>
        public static int GetSize(TypeClass type)
        {
            switch(type)
            {
                case TypeClass.SInt:
                    return sizeof(sbyte);
                case TypeClass.Int:
                    return sizeof(short);
                case TypeClass.DInt:
                    return sizeof(int);
                case TypeClass.LInt:
                    return sizeof(long);
                case TypeClass.USInt:
                    return sizeof(byte);
                case TypeClass.UInt:
                    return sizeof(ushort);
                case TypeClass.UDInt:
                    return sizeof(uint);
                case TypeClass.ULInt:
                    return sizeof(ulong);
                case TypeClass.Real:
                    return sizeof(float);
                case TypeClass.LReal:
                    return sizeof(double);
                case TypeClass.Byte:
                    return sizeof(byte);
                case TypeClass.Word:
                    return sizeof(ushort);
                case TypeClass.DWord:
                    return sizeof(uint);
                case TypeClass.LWord:
                    return sizeof(ulong);
                default:
                    return -1;
            }
        }

        [SuppressMessage("Microsoft.Globalization", "CA1307:SpecifyStringComparison", Justification = "TODO: Fix and remove this when possible.")]
        public static bool VerifyIsValidChar(IPropertyDescription propertyDescription, char character)
        {
            // Characters are filtered only for range-typed properties; for every other property,
            // any character passes.
            if(propertyDescription.IsRangeType)
            {
                // Backspace and minus pass for every range type, whatever its base type.
                if(character.Equals('\b') || character.Equals('-'))
                {
                    return true;
                }
                else if(VerifyNumberStyle(propertyDescription.BaseType) == NumberStyles.Float)
                {
                    // Float-style types also accept '+', '.' and 'e' or 'E', so a keyed sequence
                    // such as "-1.5e+3" passes character by character.
                    if(character.Equals('+') || character.Equals('.') || character.ToString(CultureInfo.InvariantCulture).ToUpperInvariant().Equals("E"))
                    {
                        return true;
                    }
                }

                // Any other character must satisfy char.IsDigit.
                return char.IsDigit(character);
            }

            return true;
        }

        /// <summary>
        /// Range types go to a decimal check for integer styles and to a double check otherwise.
        /// For non-range types whose name contains STRING in any case, the text length is tested.
        /// For example, "STRING(10)" with "'hello world'" gives 11 characters after the quotes are
        /// trimmed, which is LengthExceeded. Everything else is NoError.
        /// </summary>
        public static VerificationsResult VerifyIsValidValue(IPropertyDescription propertyDescription, string value)
        {
            if(propertyDescription.IsRangeType)
            {
                if(VerifyNumberStyle(propertyDescription.BaseType) == NumberStyles.Integer)
                {
                    string resultValue = value;

                    if(propertyDescription.PropertyInfo != null
                        && propertyDescription.PropertyInfo.PropertyType != null
                        && propertyDescription.PropertyInfo.PropertyType.IsEnum)
                    {
                        object parsedValue;
                        try
                        {
                            // Enum.Parse accepts a member name or numeric text. An unknown name
                            // throws ArgumentException, and a number outside the underlying type
                            // throws OverflowException. Both are reported as InvalidValue.
                            parsedValue = Enum.Parse(propertyDescription.PropertyInfo.PropertyType, value);
                        }
                        catch(ArgumentException)
                        {
                            return VerificationsResult.InvalidValue;
                        }
                        catch(OverflowException)
                        {
                            return VerificationsResult.InvalidValue;
                        }
                        // The parsed enum is turned into numeric text through GetHashCode. For an
                        // int-backed enum this is the member's value, so a member with value 3
                        // becomes "3" and is range-checked like any integer.
                        resultValue = parsedValue.GetHashCode().ToString(CultureInfo.InvariantCulture);
                    }

                    return VerifyIsDecimalAndBetweenRange(propertyDescription, resultValue);
                }
                else
                {
                    return VerifyIsFloatAndBetweenRange(propertyDescription, value);
                }
            }
            else if(propertyDescription.BaseType.ToUpperInvariant().Contains("STRING")
                && VerifyLengthOfStringExceededLimit(propertyDescription.BaseType, value))
            {
                return VerificationsResult.LengthExceeded;
            }

            return VerificationsResult.NoError;
        }

        /// <summary>
        /// Extension method on the type name. REAL and LREAL, and any other name containing "REAL"
        /// in any case, give Float. All other names, including strings and unknown types, give
        /// Integer.
        /// </summary>
        public static NumberStyles VerifyNumberStyle(this string type)
        {
            if(!type.ToUpperInvariant().Contains("REAL"))
            {
                return NumberStyles.Integer;
            }

            return NumberStyles.Float;
        }

        public static string ToIPAddress(string devDescAddress)
        {
            return devDescAddress.Trim('[', ']').Replace(", ", ".").Replace(",", ".");
        }

        public static string FromIPAddress(string address)
        {
            return $"[{address.Replace(".", ", ")}]";
        }

        /// <summary>
        /// Turns an hours.minutes offset into "hh:mm". For example, "-5.3" splits into "-5" and "3"
        /// and becomes "-05:30", because the minute part is padded on the right. Input with more
        /// than one dot returns null.
        /// </summary>
        public static string ToTimeZone(string devDescTimeZone)
        {
            string result = null;

            string[] tokens = devDescTimeZone.Split('.');
            if(tokens.Length >= 1 && tokens.Length <= 2)
            {
                string hourOffset = tokens[0];
                // Without a dot the minutes default to "0", which pads to "00", so "2" becomes
                // "02:00".
                string minuteOffset = tokens.Length > 1 ? tokens[1] : "0";

                // The digits after a leading minus are padded to two, and other hour parts are padded
                // to two digits. For example "-5" becomes "-05" and "5" becomes "05".
                hourOffset = hourOffset.StartsWith("-", StringComparison.Ordinal) ? "-" + hourOffset.Substring(1).PadLeft(2, '0') : hourOffset.PadLeft(2, '0');
                minuteOffset = minuteOffset.PadRight(2, '0');

                result = hourOffset + ":" + minuteOffset;
            }

            return result;
        }

        public static string FromTimeZone(string timeZone)
        {
            // Only swaps ':' for '.', so "-05:30" becomes "-05.30". The padding added by
            // ToTimeZone stays in place.
            return timeZone.Replace(':', '.');
        }

        public static bool IsIPAddress(string ipAddressValue)
        {
            IPAddress ipAddress;
            // The text is first unbracketed, then rebuilt by FixDotNetBug into exactly four
            // integer parts before IPAddress.TryParse sees it. Input that cannot be rebuilt fails.
            return IPAddress.TryParse(FixDotNetBug(ToIPAddress(ipAddressValue)), out ipAddress);
        }

        public static bool ArrayDimensionCollectionEquals(System.Collections.ObjectModel.ReadOnlyCollection<IArrayDimension> objA,
            System.Collections.ObjectModel.ReadOnlyCollection<IArrayDimension> objB)
        {
            // Collections with different counts are unequal. Equal counts compare each dimension's
            // lower and upper border by their ToString text, and one mismatch is enough. Two empty
            // collections are equal.
            bool notEqual = false;
            if(objA.Count != objB.Count)
            {
                notEqual = true;
            }
            else if(objA.Count != 0 && objB.Count != 0)
            {
                // The loop does not stop at the first mismatch; later dimensions are still
                // compared but cannot change the outcome.
                for(int i = 0; i < objA.Count; i++)
                {
                    if(objA[i].LowerBorder.ToString() != objB[i].LowerBorder.ToString()
                       || objA[i].UpperBorder.ToString() != objB[i].UpperBorder.ToString())
                    {
                        notEqual = true;
                    }
                }
            }

            return !notEqual;
        }

        private static string FixDotNetBug(string ipAddress)
        {
            // Fewer than four dot-separated parts cannot be an address here, so string.Empty is
            // returned.
            string[] octs = ipAddress.Split('.');
            if(octs.Length < 4)
            {
                return string.Empty;
            }

            // Each of the first four parts must parse as an invariant-culture int. Parts after the
            // fourth are never read.
            if(!int.TryParse(octs[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out int firstOct)
                || !int.TryParse(octs[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out int secondOct)
                || !int.TryParse(octs[2], NumberStyles.Integer, CultureInfo.InvariantCulture, out int thirdOct)
                || !int.TryParse(octs[3], NumberStyles.Integer, CultureInfo.InvariantCulture, out int fourthOct))
            {
                return string.Empty;
            }

            return string.Format(CultureInfo.InvariantCulture, "{0}.{1}.{2}.{3}", firstOct, secondOct, thirdOct, fourthOct);
        }

        private static bool VerifyLengthOfStringExceededLimit(string type, string value)
        {
            // A null or empty value never counts as too long.
            if(string.IsNullOrEmpty(value))
            {
                return false;
            }

            // Surrounding single quotes are not counted, so "'abc'" has length 3.
            string text = value.Trim('\'');
            // NumberStyles.None accepts only plain digits. This suits both the default "80" and a
            // length taken from a matched "STRING(n)".
            if(int.TryParse(GetStringLengthOrDefault(type), NumberStyles.None, CultureInfo.InvariantCulture, out int result))
            {
                return text.Length > result;
            }

            return false;
        }

        /// <summary>
        /// Returns the "n" of "STRING(n)" when the whole type name has that form, and otherwise
        /// returns the default length.
        /// </summary>
        private static string GetStringLengthOrDefault(string stringType)
        {
            if(!IsStringWithLength(stringType))
            {
                return StringDefaultLength;
            }

            return ExtractStringLength(stringType);
        }

        private static string ExtractStringLength(string stringType)
        {
            // Called only after IsStringWithLength matched, so both parentheses exist. For
            // "STRING(25)", '(' is at index 6 and ')' at 9, giving Substring(7, 2), which is "25".
            int positionOpenParanthesis = stringType.IndexOf('(');
            int positionClosedParanthesis = stringType.IndexOf(')');
            string length = stringType.Substring(positionOpenParanthesis + 1, positionClosedParanthesis - (positionOpenParanthesis + 1));
            return length;
        }

        private static bool IsStringWithLength(string input)
        {
            // The match ignores case and must cover the whole text. "string(5)" matches, but
            // "WSTRING(5)" or a trailing space does not, and these fall back to the default
            // length.
            return Regex.IsMatch(input, @"^STRING\(\d+\)$", RegexOptions.IgnoreCase);
        }

        [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters",
            Justification = "Out parameter needed to return a value and a bool to informing if was converted successfully")]
        private static bool ConvertStringToDecimal(NumberStyles numberStyle, string value, out decimal result)
        {
            // Parsing uses the invariant culture, so '.' is the only decimal separator. On
            // failure, result is explicitly set to zero.
            if(decimal.TryParse(value, numberStyle, CultureInfo.InvariantCulture, out result))
            {
                return true;
            }

            result = decimal.Zero;
            return false;
        }

        [SuppressMessage("Microsoft.Design", "CA1021:AvoidOutParameters",
            Justification = "Out parameter needed to return a value and a bool to informing if was converted successfully")]
        private static bool ConvertStringToDouble(NumberStyles numberStyle, string value, out double result)
        {
            if(double.TryParse(value, numberStyle, CultureInfo.InvariantCulture, out result))
            {
                return true;
            }

            result = 0;
            return false;
        }

        private static VerificationsResult VerifyIsDecimalAndBetweenRange(IPropertyDescription propertyDescription, string value)
        {
            NumberStyles numberStyles = VerifyNumberStyle(propertyDescription.BaseType);
            // The limits come from the property description as text. A limit that does not parse
            // is left at zero from the failed conversion.
            ConvertStringToDecimal(numberStyles, propertyDescription.MinValue, out decimal minValue);
            ConvertStringToDecimal(numberStyles, propertyDescription.MaxValue, out decimal maxValue);
            // For example, with limits "-128" and "127", "200" is OutOfRange and "abc" is
            // InvalidValue. Under the Integer style, "12.5" is also InvalidValue.
            if(ConvertStringToDecimal(numberStyles, value, out decimal valueConverted))
            {
                if(valueConverted < minValue || valueConverted > maxValue)
                {
                    return VerificationsResult.OutOfRange;
                }

                return VerificationsResult.NoError;
            }

            return VerificationsResult.InvalidValue;
        }

        private static VerificationsResult VerifyIsFloatAndBetweenRange(IPropertyDescription propertyDescription, string value)
        {
            // The number style again follows the base type name. For REAL-style types it is Float,
            // which allows exponent forms such as "3.4E38".
            NumberStyles numberStyles = VerifyNumberStyle(propertyDescription.BaseType);
            // The limits and the value are all read as double for the comparison.
            ConvertStringToDouble(numberStyles, propertyDescription.MinValue, out double minValue);
            ConvertStringToDouble(numberStyles, propertyDescription.MaxValue, out double maxValue);
            // For example, with limits "0" and "100", "1e2" parses to 100 and is NoError, while
            // "100.5" is OutOfRange.
            if(ConvertStringToDouble(numberStyles, value, out double valueConverted))
            {
                if(valueConverted < minValue || valueConverted > maxValue)
                {
                    return VerificationsResult.OutOfRange;
                }

                return VerificationsResult.NoError;
            }

            return VerificationsResult.InvalidValue;
        }
    }
}
