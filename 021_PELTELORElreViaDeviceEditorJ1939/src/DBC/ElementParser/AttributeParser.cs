/*
 * Parses one BA_ attribute line per call from a peekable line reader. Parse claims only lines
 * starting with "BA_ ", consumes exactly one line and throws a FormatException when a claimed line
 * doesn't fit the pattern. Node attributes fill EcuAttributes by node name, and SPN attributes of
 * signals fill MessageAttributes by message id, then by signal name. Clear empties both so the
 * parser can read another file.
 */
namespace PELTELOR.ElreVia.DeviceEditorJ1939.DBC.ElementParser
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Text.RegularExpressions;
    using Attributes;

    /// <summary>
    /// Reads attribute values (BA_ "name" [BU_ name | BO_ id | SG_ id name] value;). Kept are the
    /// SPN of a signal and the station address and J1939 NAME fields of a node; others are skipped.
    /// </summary>
    internal class AttributeParser : IDbcElementParser
    {
        /// <summary>
        /// Groups: 1 attribute name, 2 node, 3 message id, 4 and 5 signal message id and signal
        /// name, 6 EV_ name, 7 the value, quoted or bare up to a semicolon or a space.
        /// </summary>
        private static readonly Regex s_attribute = new Regex(
            @"^BA_\s+""(\w+)""\s+(?:BU_\s+(\w+)\s+|BO_\s+(\d+)\s+|SG_\s+(\d+)\s+(\w+)\s+|EV_\s+(\w+)\s+)?(""[^""]*""|[^;\s]+)\s*;");

        public Dictionary<string, EcuAttributes> EcuAttributes { get; } = new Dictionary<string, EcuAttributes>();

        public Dictionary<uint, MessageAttributes> MessageAttributes { get; } = new Dictionary<uint, MessageAttributes>();

        public void Clear()
        {
            EcuAttributes.Clear();
            MessageAttributes.Clear();
        }

        public bool Parse(PeekLineStreamReader streamReader, ErrorReporter reporter)
        {
            var line = streamReader.PeekLine();
            if (line == null || !line.StartsWith("BA_ ", StringComparison.Ordinal))
            {
                return false;
            }

            // The line is consumed before matching, so a line that fails is still used up when the
            // exception is thrown.
            streamReader.ReadLine();
            var match = s_attribute.Match(line);
            if (!match.Success)
            {
                throw new FormatException(string.Format(DbcErrorStrings.InvalidElement, line));
            }

            var name = match.Groups[1].Value;
            // Surrounding quotes are removed, so "\"12\"" and "12" give the same value.
            var value = match.Groups[7].Value.Trim('"');

            // Message and EV_ attributes, and signal attributes other than SPN, are consumed
            // without being stored.
            if (match.Groups[2].Success)
            {
                SetEcuAttribute(match.Groups[2].Value, name, value);
            }
            else if (match.Groups[4].Success && name == "SPN")
            {
                var id = uint.Parse(match.Groups[4].Value, CultureInfo.InvariantCulture);
                if (!MessageAttributes.TryGetValue(id, out var messageAttributes))
                {
                    messageAttributes = new MessageAttributes();
                    MessageAttributes[id] = messageAttributes;
                }

                // A later SPN line for the same signal overwrites the earlier one.
                messageAttributes.Signals[match.Groups[5].Value] = new SignalAttributes { SPN = (uint)ParseNumber(value) };
            }

            return true;
        }

        private void SetEcuAttribute(string ecu, string name, string value)
        {
            // Only the station address and names starting with NmJ1939 are kept; other node
            // attributes return here.
            if (name != "NmStationAddress" && !name.StartsWith("NmJ1939", StringComparison.Ordinal))
            {
                return;
            }

            if (!EcuAttributes.TryGetValue(ecu, out var ecuAttributes))
            {
                ecuAttributes = new EcuAttributes();
                EcuAttributes[ecu] = ecuAttributes;
            }

            var number = ParseNumber(value);
            if (name == "NmStationAddress")
            {
                // The cast keeps the low 8 bits, e.g. 300 becomes 44.
                ecuAttributes.StationAddress = (byte)number;
                return;
            }

            // Reusing the existing EcuName lets NAME fields arriving on separate lines build one
            // NAME, and each setter masks its value to the field's width.
            var ecuName = ecuAttributes.EcuName ?? new EcuName();
            switch (name)
            {
                case "NmJ1939AAC": ecuName.IsArbitraryAddressCapable = number != 0; break;
                case "NmJ1939IndustryGroup": ecuName.IndustryGroup = (byte)number; break;
                case "NmJ1939SystemInstance": ecuName.VehicleSystemInstance = (byte)number; break;
                case "NmJ1939System": ecuName.VehicleSystem = (byte)number; break;
                case "NmJ1939Function": ecuName.Function = (byte)number; break;
                case "NmJ1939FunctionInstance": ecuName.FunctionInstance = (byte)number; break;
                case "NmJ1939ECUInstance": ecuName.EcuInstance = (byte)number; break;
                case "NmJ1939ManufacturerCode": ecuName.ManufacturerCode = (ushort)number; break;
                case "NmJ1939IdentityNumber": ecuName.IdentityNumber = (uint)number; break;
                // An unknown NmJ1939 name returns before assignment, so it creates no EcuName.
                default: return;
            }

            ecuAttributes.EcuName = ecuName;
        }

        private static long ParseNumber(string value)
        {
            // Parsing as double, then truncating, accepts "3.0" or "1e2" and turns 2.9 into 2.
            return (long)double.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture);
        }
    }
}
