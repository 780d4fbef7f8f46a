/*
 * Parses a BO_ message line and the SG_ signal lines that follow it into a DbcMessage added to
 * Messages. Parse claims only lines starting with "BO_ ", then consumes signal lines until the
 * first other line, which stays in the reader for the next parser. A claimed message or signal
 * line that doesn't fit its pattern throws a FormatException.
 */
namespace PELTELOR.ElreVia.DeviceEditorJ1939.DBC.ElementParser
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Text.RegularExpressions;

    /// <summary>
    /// Reads a message (BO_ id name: length sender) and the signal lines (SG_) that follow it.
    /// </summary>
    internal class MessageParser : IDbcElementParser
    {
        /// <summary>
        /// Groups: 1 id, 2 name, 3 length, 4 sender.
        /// </summary>
        private static readonly Regex s_message = new Regex(@"^BO_\s+(\d+)\s+(\w+)\s*:\s*(\d+)\s+(\w+)");

        /// <summary>
        /// Groups: 1 name, 2 multiplex mark, 3 start bit, 4 length, 5 byte order, 6 sign, 7 and 8
        /// factor and offset, 9 and 10 min and max, 11 unit, 12 receivers.
        /// </summary>
        private static readonly Regex s_signal = new Regex(
            @"^SG_\s+(\w+)\s*(M|m\d+M?)?\s*:\s*(\d+)\s*\|\s*(\d+)\s*@\s*([01])\s*([+-])\s*" +
            @"\(\s*([^,\s]+)\s*,\s*([^)\s]+)\s*\)\s*\[\s*([^|\s]+)\s*\|\s*([^\]\s]+)\s*\]\s*""([^""]*)""\s*(.*)$");

        public List<DbcMessage> Messages { get; } = new List<DbcMessage>();

        public void Clear()
        {
            Messages.Clear();
        }

        public bool Parse(PeekLineStreamReader streamReader, ErrorReporter reporter)
        {
            var line = streamReader.PeekLine();
            if (line == null || !line.StartsWith("BO_ ", StringComparison.Ordinal))
            {
                return false;
            }

            streamReader.ReadLine();
            var match = s_message.Match(line);
            if (!match.Success)
            {
                throw new FormatException(string.Format(DbcErrorStrings.InvalidElement, line));
            }

            var message = new DbcMessage
            {
                Id = uint.Parse(match.Groups[1].Value, CultureInfo.InvariantCulture),
                Name = match.Groups[2].Value,
                Length = uint.Parse(match.Groups[3].Value, CultureInfo.InvariantCulture),
                Sender = match.Groups[4].Value
            };
            // Added before its signals are read; the signals go into the same object afterwards.
            Messages.Add(message);

            while ((line = streamReader.PeekLine()) != null && line.StartsWith("SG_ ", StringComparison.Ordinal))
            {
                streamReader.ReadLine();
                message.Signals.Add(ParseSignal(line));
            }

            return true;
        }

        private static DbcSignal ParseSignal(string line)
        {
            var match = s_signal.Match(line);
            if (!match.Success)
            {
                throw new FormatException(string.Format(DbcErrorStrings.InvalidElement, line));
            }

            // "M" marks the multiplexor, "m3" a signal sent when the switch is 3, and "m3M" both;
            // the group is empty for a plain signal.
            var multiplex = match.Groups[2].Value;
            var signal = new DbcSignal
            {
                Name = match.Groups[1].Value,
                IsMultiplexor = multiplex.EndsWith("M", StringComparison.Ordinal),
                IsMultiplexedSignal = multiplex.StartsWith("m", StringComparison.Ordinal),
                StartBit = ushort.Parse(match.Groups[3].Value, CultureInfo.InvariantCulture),
                Length = ushort.Parse(match.Groups[4].Value, CultureInfo.InvariantCulture),
                Order = match.Groups[5].Value == "0" ? ByteOrder.Motorola : ByteOrder.Intel,
                Signed = match.Groups[6].Value == "-",
                Factor = ParseDouble(match.Groups[7].Value),
                Offset = ParseDouble(match.Groups[8].Value),
                Min = ParseDouble(match.Groups[9].Value),
                Max = ParseDouble(match.Groups[10].Value),
                Unit = match.Groups[11].Value,
                Receiver = match.Groups[12].Value.Split(new[] { ',', ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries).ToList()
            };

            if (signal.IsMultiplexedSignal)
            {
                // Trimming the letters from "m3M" leaves "3", so the switch value is 3.
                signal.MultiplexerSwitchValue = uint.Parse(multiplex.Trim('m', 'M'), CultureInfo.InvariantCulture);
            }

            return signal;
        }

        private static double ParseDouble(string text)
        {
            // Invariant culture reads "0.5" the same on every system locale, and Float allows an
            // exponent such as "1e-3".
            return double.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture);
        }
    }
}
