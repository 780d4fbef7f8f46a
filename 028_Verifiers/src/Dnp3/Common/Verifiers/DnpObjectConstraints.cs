/*
 * Keeps the allowed integer codes for each value string, and reports whether a code is allowed for
 * a value, matching the value ignoring case.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Dnp3.Common.Verifiers
{
    public class DnpObjectConstraints
    {
        private Dictionary<string, List<int>> _constraints;

        public DnpObjectConstraints()
        {
            _constraints = new Dictionary<string, List<int>>();
        }
        
        public bool Valid(string value, int groupVariation)
        {
            // When nothing matches, the default pair has a null Key, so Valid returns false.
            var key = _constraints.FirstOrDefault(item => item.Key.Equals(value, StringComparison.OrdinalIgnoreCase)).Key;
            return (!string.IsNullOrEmpty(key) && (_constraints[key].IndexOf(groupVariation) >= 0));
        }

        public void AddConstraint(string value, params int[] groupVariations)
        {
            Array.Sort(groupVariations);
            // Add throws if this exact key already exists.
            _constraints.Add(value, new List<int>(groupVariations));
        }
    }
}
