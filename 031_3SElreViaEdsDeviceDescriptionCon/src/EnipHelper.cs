using PELTELOR.ElreVia.IniFiles;
using System;
using System.Globalization;
using System.IO;
using System.Text;

namespace PELTELOR.ElreVia.EdsDeviceDescriptionConverter
{
    /// <summary>
    /// Reads the text of a CIP EDS file.
    /// </summary>
    public static class EnipHelper
    {
        /// <summary>
        /// Reads an EDS into sections and entries. Comments start with '$' outside quotes, an entry
        /// "Key = value" ends with ';' and may span several lines. Values are kept as written, with
        /// their quotes; line breaks inside an entry become single spaces.
        /// </summary>
        public static IniFile LoadCIPEDS(StreamReader reader)
        {
            var iniFile = new IniFile();
            IniSection section = null;
            var statement = new StringBuilder();
            bool inQuote = false;
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                for (int i = 0; i < line.Length; i++)
                {
                    char c = line[i];
                    if (c == '"')
                    {
                        inQuote = !inQuote;
                    }
                    else if (!inQuote && c == '$')
                    {
                        break;
                    }
                    else if (!inQuote && c == '[' && statement.ToString().Trim().Length == 0)
                    {
                        int end = line.IndexOf(']', i);
                        if (end < 0)
                            throw new FormatException("Unterminated section name: " + line);
                        section = iniFile.AddSection(line.Substring(i + 1, end - i - 1).Trim());
                        statement.Clear();
                        i = end;
                        continue;
                    }
                    else if (!inQuote && c == ';')
                    {
                        AddStatement(section, statement.ToString());
                        statement.Clear();
                        continue;
                    }
                    statement.Append(c);
                }
                // A quoted string does not continue past its line.
                inQuote = false;
                statement.Append(' ');
            }
            AddStatement(section, statement.ToString());
            return iniFile;
        }

        private static void AddStatement(IniSection section, string statement)
        {
            statement = statement.Trim();
            if (statement.Length == 0)
                return;
            int eq = statement.IndexOf('=');
            if (section == null || eq <= 0)
                throw new FormatException("Entry outside a section or without '=': " + statement);
            section.AddEntry(statement.Substring(0, eq).Trim(), statement.Substring(eq + 1).Trim());
        }

        /// <summary>
        /// Joins the quoted pieces of a value ("ab" "cd" gives abcd); an unquoted value is returned
        /// trimmed.
        /// </summary>
        public static string Unquote(string value)
        {
            if (value == null)
                return String.Empty;
            if (value.IndexOf('"') < 0)
                return value.Trim();
            var result = new StringBuilder();
            bool inQuote = false;
            foreach (char c in value)
            {
                if (c == '"')
                    inQuote = !inQuote;
                else if (inQuote)
                    result.Append(c);
            }
            return result.ToString();
        }

        /// <summary>
        /// Parses a decimal number or a hexadecimal one written with "0x".
        /// </summary>
        public static uint ParseUInt(string value)
        {
            value = value.Trim();
            if (value.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
                return UInt32.Parse(value.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            return UInt32.Parse(value, NumberStyles.Integer, CultureInfo.InvariantCulture);
        }
    }
}
