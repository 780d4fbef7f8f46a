using System;
using System.Collections.Generic;
using System.Linq;

namespace Iec104.Common.Verifiers
{
    /// <summary>
    /// Determines which variable types are compatible with each IEC 104 type.
    /// </summary>
    public class Iec104TypeConstraints
    {
        /// <summary>
        /// Maps a variable type name to the protocol types allowed for it; lookups ignore case,
        /// adds do not.
        /// </summary>
        private Dictionary<string, List<int>> _constraints;

        public Iec104TypeConstraints()
        {
            _constraints = new Dictionary<string, List<int>>();
        }

        /// <summary>
        /// Verifies if variable type is compatible with the specified IEC 104 type.
        /// </summary>
        /// <param name="value">Variable type.</param>
        /// <param name="iec104Type">IEC 104 type.</param>
        /// <returns>True if there is a constraint between variable type and IEC 104 type. Otherwise, false.</returns>
        public bool Valid(string value, int iec104Type)
        {
            // Linear scan with an ordinal case-insensitive match; the Key of the default pair is
            // null when nothing matches.
            var key = _constraints.FirstOrDefault(item => item.Key.Equals(value, StringComparison.OrdinalIgnoreCase)).Key;
            // A null or empty value, or an unknown type name, is never valid.
            return !string.IsNullOrEmpty(key) && _constraints[key].IndexOf(iec104Type) >= 0;
        }

        /// <summary>
        /// Adds a constraint between a variable type and a list of IEC 104 types.
        /// </summary>
        /// <param name="value">Variable type.</param>
        /// <param name="iec104Types">List of IEC 104 types.</param>
        public void AddConstraint(string value, params int[] iec104Types)
        {
            // Sorts the caller's array in place; the order has no effect on the IndexOf lookup.
            Array.Sort(iec104Types);
            // Throws if the same name is added twice with identical casing.
            _constraints.Add(value, new List<int>(iec104Types));
        }
    }
}
