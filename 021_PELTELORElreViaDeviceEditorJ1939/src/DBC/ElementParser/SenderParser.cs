/*
 * Parses BO_TX_BU_ lines, which list further senders of a message, into Sender keyed by message
 * id. Several lines for one id merge into one list, and each name is kept once.
 */
namespace PELTELOR.ElreVia.DeviceEditorJ1939.DBC.ElementParser
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Text.RegularExpressions;

    /// <summary>
    /// Reads the further senders of a message (BO_TX_BU_ id : name,name;).
    /// </summary>
    internal class SenderParser : IDbcElementParser
    {
        /// <summary>
        /// Group 2 is everything up to the semicolon, which may be missing.
        /// </summary>
        private static readonly Regex s_sender = new Regex(@"^BO_TX_BU_\s+(\d+)\s*:\s*([^;]*);?");

        public Dictionary<uint, List<string>> Sender { get; } = new Dictionary<uint, List<string>>();

        public void Clear()
        {
            Sender.Clear();
        }

        public bool Parse(PeekLineStreamReader streamReader, ErrorReporter reporter)
        {
            var line = streamReader.PeekLine();
            // Unlike the other parsers, this prefix has no trailing space, so "BO_TX_BU_:" is
            // claimed too.
            if (line == null || !line.StartsWith("BO_TX_BU_", StringComparison.Ordinal))
            {
                return false;
            }

            streamReader.ReadLine();
            var match = s_sender.Match(line);
            if (!match.Success)
            {
                throw new FormatException(string.Format(DbcErrorStrings.InvalidElement, line));
            }

            var id = uint.Parse(match.Groups[1].Value, CultureInfo.InvariantCulture);
            if (!Sender.TryGetValue(id, out var senders))
            {
                senders = new List<string>();
                Sender[id] = senders;
            }

            // Names already in the list are skipped, e.g. an existing [A] plus "A,B" gives [A, B].
            senders.AddRange(match.Groups[2].Value.Split(new[] { ',', ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries)
                .Where(name => !senders.Contains(name)));

            return true;
        }
    }
}
