/*
 * Stores a mapping variable's name as an address expression in the Address sub-element of a
 * parameter and reads it back. Writing turns a name into ADR(name), into ADR(name)(*BitIndex:n*)
 * when it ends in a dot and an integer, into 0(*text*) for an error, or into 0 when blank; reading
 * matches the stored text with one regex and rebuilds the name, the bit index returning as a dot
 * suffix. Every value passed in must implement IMappingVariable. The editor-aware FormatValue
 * builds the same text SetValue writes but only returns it.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Text.RegularExpressions;
using DeviceBinding.AccessProviders;

namespace DeviceBinding.Mappings
{
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public sealed class MappingVariableAccessProviderAttribute
        : Attribute, IValueAccessProviderEx
    {
        public const string DataLocationType = "localTypes:TYPE_DATA_LOCATION";

        private const string ExpressionRegexText = @"ADR\((?<Expression>.*?)\)";

        private const string BitIndexRegexText = @"(\(\*BitIndex:(?<BitIndex>.*)\*\))?";

        private const string NullRegexText = @"(?<Null>0(\(\*(?<Error>.*)\*\))?)";

        [SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields", Justification = "Existent code will not be changed, only avoid this implementation in future code.")]
        private const string EmptyRegexText = @"(?<Empty>\s*)";

        /// <summary>
        /// The same pieces as ExpressionRegexText, BitIndexRegexText and NullRegexText, joined with
        /// the Null form as a second alternative.
        /// </summary>
        private const string ParameterValueRegexText = "ADR\\((?<Expression>.*?)\\)" +
            "(\\(\\*BitIndex:(?<BitIndex>.*)\\*\\))?|" +
            "(?<Null>0(\\(\\*(?<Error>.*)\\*\\))?)";

        /// <summary>
        /// Case-insensitive and unanchored, so the first place in the text where either alternative
        /// fits is used.
        /// </summary>
        private static readonly Regex ParameterValueRegex = new Regex(ParameterValueRegexText,
            RegexOptions.IgnoreCase | RegexOptions.Compiled);

        public static string ExtractExpression(string value)
        {
            var returnValue = string.Empty;
            Match match = ParameterValueRegex.Match(value);

            Group exprGroup = match.Groups["Expression"];
            Group errorGroup = match.Groups["Error"];
            Group bitIndexGroup = match.Groups["BitIndex"];

            // Examples: ADR(Motor.Run)(*BitIndex:3*) gives Motor.Run.3, ADR(x) gives x, 0(*Err*)
            // gives Err, and 0, empty or unmatched text gives an empty string. The lazy Expression
            // group ends at the first closing parenthesis.
            if (exprGroup.Success)
            {
                returnValue = exprGroup.Value;
                if (bitIndexGroup.Success)
                {
                    returnValue += "." + bitIndexGroup.Value;
                }
            }
            else if (errorGroup.Success)
            {
                returnValue = errorGroup.Value;
            }

            return returnValue;
        }

        public static ParameterReference GetAddressParameterReference(ParameterReference paramRef)
        {
            // Example: a blank path gives Address and A/B gives A/B/Address; ids are copied, and
            // the result is a plain ParameterReference even for a ParameterReference2.
            string subElementPath = string.IsNullOrWhiteSpace(paramRef.SubElementPath)
                ? "Address"
                : (paramRef.SubElementPath + "/" + "Address");

            return new ParameterReference(paramRef.ConnectorId, paramRef.ParameterId, subElementPath);
        }

        public string FormatValue(object value)
        {
            return string.Empty;
        }

        public string FormatValue(IDeviceEditorWrapper deviceEditor, ParameterReference paramRef, object value)
        {
            IMappingVariable mappingVariable = ConvertToMappingVariable(value);
            string variableName = mappingVariable.VariableName;
            bool hasErrorText = !string.IsNullOrWhiteSpace(mappingVariable.ErrorText);
            ParameterReference addressParamRef = GetAddressParameterReference(paramRef);

            // Any non-blank ErrorText selects the 0(*...*) form, filled with VariableName;
            // ExtractExpression later returns that text as the name.
            if (hasErrorText)
            {
                return string.Format(CultureInfo.InvariantCulture, "0(*{0}*)", variableName);
            }

            if (!string.IsNullOrWhiteSpace(variableName))
            {
                int bitIndex = 0;

                // Names starting with % never have a bit index split off, so their dots stay in
                // the name.
                bool isTetra = variableName.StartsWith("%", StringComparison.Ordinal);

                int dotIndex = variableName.LastIndexOf('.');

                // The dot must be neither first nor last and the rest must parse as an int:
                // Sensor.4 splits into Sensor and 4, while Sensor.x, .4 and Sensor. stay whole.
                bool isValidBitIndexDot = !isTetra && (dotIndex >= 1) && (dotIndex < (variableName.Length - 1));

                string parsedBitIndex = isValidBitIndexDot ? variableName.Substring(dotIndex + 1) : null;
                bool isValidBitIndex = isValidBitIndexDot && int.TryParse(parsedBitIndex, out bitIndex);
                string parsedVariableName = isValidBitIndex ? variableName.Substring(0, dotIndex) : variableName;

                string format = isValidBitIndex ? "ADR({0})(*BitIndex:{1}*)" : "ADR({0})";
                // The digits are written as typed, so Sensor.07 keeps 07; without a bit index the
                // format has one placeholder and the extra argument is ignored.
                return string.Format(CultureInfo.InvariantCulture, format, parsedVariableName, parsedBitIndex);
            }
            else
            {
                return "0";
            }
        }

        public void SetObjectValue(IDeviceEditorWrapper deviceEditor, ParameterReference paramRef, object toObject)
        {
            IMappingVariable toMappingVariable = ConvertToMappingVariable(toObject);
            // Only VariableName is overwritten with the stored name; ErrorText is left as it was.
            toMappingVariable.VariableName = (string)GetValue(deviceEditor, paramRef);
        }

        public object GetValue(IDeviceEditorWrapper deviceEditor, ParameterReference paramRef)
        {
            ParameterReference addressParamRef = GetAddressParameterReference(paramRef);
            // A missing Address element reads as empty text, which yields an empty name.
            string value = deviceEditor.ContainsDataElement(addressParamRef)
                    ? deviceEditor.GetDataElementValue(addressParamRef)
                    : string.Empty;

            return ExtractExpression(value);
        }

        public void SetValue(IDeviceEditorWrapper deviceEditor, ParameterReference paramRef, object value)
        {
            IMappingVariable mappingVariable = ConvertToMappingVariable(value);

            // Any non-blank ErrorText marks the value as an error; only the name reaches the
            // overload below.
            SetValue(deviceEditor, paramRef, mappingVariable.VariableName,
                     !string.IsNullOrWhiteSpace(mappingVariable.ErrorText));
        }

        /// <summary>
        /// Must write exactly what the editor-aware FormatValue returns, so the two change
        /// together; isError wins over the name, and a blank name writes 0.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "This method will be kept non-static.")]
        public void SetValue(IDeviceEditorWrapper deviceEditor, ParameterReference paramRef, string variableName, bool isError = false)
        {
            ParameterReference addressParamRef = GetAddressParameterReference(paramRef);

            if (isError)
            {
                deviceEditor.SetDataElementValue(string.Format(CultureInfo.InvariantCulture, "0(*{0}*)", variableName), addressParamRef);
                return;
            }

            if (!string.IsNullOrWhiteSpace(variableName))
            {
                int bitIndex = 0;

                bool isTetra = variableName.StartsWith("%", StringComparison.Ordinal);

                int dotIndex = variableName.LastIndexOf('.');

                bool isValidBitIndexDot = !isTetra && (dotIndex >= 1) && (dotIndex < (variableName.Length - 1));

                string parsedBitIndex = isValidBitIndexDot ? variableName.Substring(dotIndex + 1) : null;
                bool isValidBitIndex = isValidBitIndexDot && int.TryParse(parsedBitIndex, out bitIndex);
                string parsedVariableName = isValidBitIndex ? variableName.Substring(0, dotIndex) : variableName;

                string format = isValidBitIndex ? "ADR({0})(*BitIndex:{1}*)" : "ADR({0})";
                string equation = string.Format(CultureInfo.InvariantCulture, format, parsedVariableName, parsedBitIndex);
                deviceEditor.SetDataElementValue(equation, addressParamRef);
                return;
            }

            deviceEditor.SetDataElementValue("0", addressParamRef);
        }

        private static IMappingVariable ConvertToMappingVariable(object obj)
        {
            // Each caller converts before anything else, so a null or non-IMappingVariable value
            // fails with these exceptions before the editor is touched.
            if (obj == null)
            {
                throw new ArgumentNullException(nameof(obj));
            }

            var mappingVariable = obj as IMappingVariable;
            if (mappingVariable is null)
            {
                throw new ArgumentException("The argument 'obj' must be a MappingVariable instance.", nameof(obj));
            }

            return mappingVariable;
        }
    }
}
