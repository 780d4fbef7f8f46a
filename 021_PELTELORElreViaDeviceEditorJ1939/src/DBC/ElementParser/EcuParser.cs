/*
 * Parses the BU_ node list line into Ecus, keeping each node name once in the order first seen,
 * across any number of such lines.
 */
namespace PELTELOR.ElreVia.DeviceEditorJ1939.DBC.ElementParser
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Reads the node list (BU_: name name ...).
    /// </summary>
    internal class EcuParser : IDbcElementParser
    {
        public List<string> Ecus { get; } = new List<string>();

        public void Clear()
        {
            Ecus.Clear();
        }

        public bool Parse(PeekLineStreamReader streamReader, ErrorReporter reporter)
        {
            var line = streamReader.PeekLine();
            // Requires a colon after "BU_" and optional spaces, so "BU_:" and "BU_ :" match but
            // longer keywords that start with BU_ do not.
            if (line == null || !line.StartsWith("BU_", StringComparison.Ordinal) || !line.Substring(3).TrimStart().StartsWith(":", StringComparison.Ordinal))
            {
                return false;
            }

            streamReader.ReadLine();
            // Names are the words after the first colon, split on spaces and tabs.
            var names = line.Substring(line.IndexOf(':') + 1).Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (var name in names)
            {
                if (!Ecus.Contains(name))
                {
                    Ecus.Add(name);
                }
            }

            return true;
        }
    }
}
