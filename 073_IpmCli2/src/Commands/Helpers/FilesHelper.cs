/*
 * Finds the deepest folder that a set of paths share, comparing their full forms character by
 * character without regard to case. It starts from the first path's parent folder. Each later path
 * shrinks the shared length back to a separator at the first mismatch. For C:\a\bc\x.txt and
 * C:\a\bd\y.txt the length goes from 7 to 4, giving C:\a. Paths on different drives end with an
 * empty string.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace IpmCli2.Commands.Helpers
{
    static class FilesHelper
    {
        public static string GetCommonDirectory(IEnumerable<string> paths)
        {
            IEnumerator<string> iter = paths
                .Select(Path.GetFullPath)
                .GetEnumerator();
            if (!iter.MoveNext())
                // returns null if there no path
                return null;
            char delimiter = Path.DirectorySeparatorChar;
            string prefix = Path.GetDirectoryName(iter.Current);
            var prefixLength = prefix.Length;
            while (iter.MoveNext())
            {
                string current = iter.Current;
                // Only up to the shorter length is compared here. A path shorter than the prefix
                // is cut back by the folder-boundary check after the loop.
                for (int len = Math.Min(prefixLength, current.Length), i = 0; i < len; i++)
                {
                    char prefixChar = char.ToUpperInvariant(prefix[i]);
                    char currentChar = char.ToUpperInvariant(current[i]);
                    if (prefixChar != currentChar)
                    {
                        // get the last common delimiter before the break
                        prefixLength = Math.Max(0, Math.Min(prefixLength, prefix.LastIndexOf(delimiter, Math.Max(i - 1, 0))));
                        break;
                    }
                }
                // the shared part must end at a folder boundary of the current path
                if (prefixLength > 0 && prefix[prefixLength - 1] != delimiter
                    && (current.Length <= prefixLength || current[prefixLength] != delimiter))
                    prefixLength = Math.Max(0, prefix.LastIndexOf(delimiter, prefixLength - 1));
            }
            // A separator found by the shrink steps sits at index prefixLength, so it is left out.
            // That is why C:\a comes back without a trailing separator.
            return prefix.Substring(0, prefixLength);
        }
    }
}
