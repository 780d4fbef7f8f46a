/*
 * Cuts a string into consecutive chunks of a fixed length, with a shorter last chunk when the
 * length does not divide evenly; e.g. "ABCDE" by 2 gives "AB", "CD", "E".
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ElreVia.DeviceEditorCANbus.Extensions
{
    static class StringExtension
    {
        public static IEnumerable<string> SplitInParts(this string s, Int32 partLength)
        {
            if (s == null)
                throw new ArgumentNullException("s");

            if (partLength <= 0)
                throw new ArgumentException("Part length has to be positive.", "partLength");

            // The checks sit outside the iterator so they throw at call time, not on first
            // enumeration.
            return SplitInPartsIterator(s, partLength);
        }

        private static IEnumerable<string> SplitInPartsIterator(this string s, Int32 partLength)
        {
            for (var i = 0; i < s.Length; i += partLength)
            {
                yield return s.Substring(i, Math.Min(partLength, s.Length - i));
            }
        }

    }
}
