/*
 * Parses SIG_VALTYPE_ lines into a table keyed by message id, then by signal name, holding the
 * value type of each signal. Each call consumes one line and throws a FormatException if the line
 * starts with the keyword but doesn't fit the pattern.
 */
namespace PELTELOR.ElreVia.DeviceEditorJ1939.DBC.ElementParser
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Text.RegularExpressions;

    /// <summary>
    /// Reads the value type of a signal (SIG_VALTYPE_ id name : 1;), with 1 for float and 2 for double.
    /// </summary>
    internal class ExtendedValueTypeParser : IDbcElementParser
    {
        public enum ExtendedValueType
        {
            /// <summary>
            /// A signal with no SIG_VALTYPE_ line has no entry in the table rather than this value.
            /// </summary>
            SignedOrUnsigned = 0,
            Float = 1,
            Double = 2,
        }

        /// <summary>
        /// The colon and the semicolon are optional, and the type must be a single digit from 0 to
        /// 3.
        /// </summary>
        private static readonly Regex s_valueType = new Regex(@"^SIG_VALTYPE_\s+(\d+)\s+(\w+)\s*:?\s*([0-3])\s*;?");

        public Dictionary<uint, Dictionary<string, ExtendedValueType>> ExtendedValueTypes { get; } =
            new Dictionary<uint, Dictionary<string, ExtendedValueType>>();

        public void Clear()
        {
            ExtendedValueTypes.Clear();
        }

        public bool Parse(PeekLineStreamReader streamReader, ErrorReporter reporter)
        {
            var line = streamReader.PeekLine();
            if (line == null || !line.StartsWith("SIG_VALTYPE_ ", StringComparison.Ordinal))
            {
                return false;
            }

            streamReader.ReadLine();
            var match = s_valueType.Match(line);
            if (!match.Success)
            {
                throw new FormatException(string.Format(DbcErrorStrings.InvalidElement, line));
            }

            var id = uint.Parse(match.Groups[1].Value, CultureInfo.InvariantCulture);
            // The inner table is created on the first signal of a message; a later line for the
            // same signal overwrites its type.
            if (!ExtendedValueTypes.TryGetValue(id, out var types))
            {
                types = new Dictionary<string, ExtendedValueType>();
                ExtendedValueTypes[id] = types;
            }

            types[match.Groups[2].Value] = (ExtendedValueType)int.Parse(match.Groups[3].Value, CultureInfo.InvariantCulture);

            return true;
        }
    }
}
