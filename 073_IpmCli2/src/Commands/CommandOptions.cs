/*
 * Holds named options parsed from arguments of the form -name or /name, optionally followed by
 * :value, in a case-insensitive dictionary. Reading an option consumes it: each successful lookup
 * removes the entry, so after a command has read what it needs, Count and GetOptionsNames report
 * only the leftovers. RetrieveOption throws when none of the given aliases is present, while
 * TryRetrieveOption returns null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
namespace IpmCli2.Commands
{

    public class CommandOptions
    {
        readonly StringComparer optionsKeyComparer = StringComparer.OrdinalIgnoreCase;
        readonly Dictionary<string, string> _options;
        public CommandOptions(CommandOptions commandOptions)
        {
            // The copy gets its own dictionary, so consuming options on one instance leaves the
            // other unchanged.
            _options = new Dictionary<string, string>(commandOptions._options, optionsKeyComparer);
        }

        public CommandOptions()
        {
            _options = new Dictionary<string, string>(optionsKeyComparer);
        }

        public int Count
        {
            get
            {
                return _options.Count;
            }
        }

        /// <summary>
        /// The name must start with a letter. The value is everything after the first colon, so
        /// -file:C:\x.txt gives the name file and the value C:\x.txt.
        /// </summary>
        private static readonly Regex _argumentParse = new Regex(@"^[-/](?<Name>[A-Za-z][A-Za-z0-9]*)(:(?<Value>.*))?$", RegexOptions.Compiled);

        public static CommandOptions Parse(IEnumerable<string> args)
        {
            var result = new CommandOptions();
            int argIndex = 0;
            foreach (var arg in args)
            {
                var match = _argumentParse.Match(arg);
                if (match.Success)
                {
                    var name = match.Groups["Name"].Value;
                    // Without a colon the Value group does not match and yields an empty string,
                    // so a bare flag like -separator is stored as an empty, non-null value.
                    var value = match.Groups["Value"].Value;
                    // Add throws on a repeated name, including one that differs only by case.
                    result._options.Add(name, value);
                }
                else
                {
                    throw new WrongCommandLineArgumentsException($"Wrong option format at argument {argIndex}: \"{arg}\"");
                }

                argIndex++;
            }

            return result;
        }

        public string RetrieveOption(params string[] optionsNames)
        {
            var result = TryRetrieveOption(optionsNames);
            if (result == null)
            {
                throw new WrongCommandLineArgumentsException($"Missing option: {optionsNames.First()}");
            }

            return result;
        }

        public string TryRetrieveOption(params string[] optionNames)
        {
            string result = null;
            foreach (var optionName in optionNames)
            {
                // Aliases are tried in order and the first hit wins. The entry is removed, so a
                // later lookup of the same alias returns null.
                if (_options.TryGetValue(optionName, out result))
                {
                    _options.Remove(optionName);
                    // Only surrounding quote characters are stripped, so '"a b"' becomes a b.
                    result = result.Trim('\'', '\"');
                    break;
                }
            }

            return result;
        }

        public string[] GetOptionsNames()
        {
            return _options.Keys.ToArray();
        }
    }
}
