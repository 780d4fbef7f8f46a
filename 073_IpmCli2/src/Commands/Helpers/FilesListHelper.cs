/*
 * Collects file paths for a command from two options: the lines of a list file and a
 * semicolon-separated option value. Union keeps the file lines first and drops exact duplicates.
 * Blank entries are removed, including the single empty one that splitting an absent option value
 * yields.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace IpmCli2.Commands.Helpers
{
    internal static class FilesListHelper
    {
        public static string[] GetFiles(CommandOptions commandOptions, string filePathOptionName, params string[] filesOptionsNames)
        {
            string[] plugins = GetPathsFromFile()
               .Union(GetPathsFromArgument())
               .Where(f => !string.IsNullOrWhiteSpace(f))
               .ToArray();

            return plugins;

            IEnumerable<string> GetPathsFromArgument() =>
               (commandOptions.TryRetrieveOption(filesOptionsNames) ?? string.Empty)
               .Split(';')
               .ToArray();

            IEnumerable<string> GetPathsFromFile()
            {
                string filesPath = commandOptions.TryRetrieveOption(filePathOptionName);
                // File.ReadLines is lazy, so the list file is only read when ToArray runs in
                // GetFiles.
                return filesPath != null ?  File.ReadLines(filesPath) : Enumerable.Empty<string>();
            }
        }
    }
}
