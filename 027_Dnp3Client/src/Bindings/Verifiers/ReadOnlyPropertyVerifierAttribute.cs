/*
 * Decides whether a request property is read-only based on the binding's qualifier. Each attribute
 * instance carries the index given where it is applied, and IsReadOnly scans a fixed rule table
 * for the first rule matching both the binding's qualifier and that index.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.DeviceObject;
using DeviceBinding;
using System;

namespace Dnp3.Client.Bindings.Verifiers
{
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class ReadOnlyPropertyVerifierAttribute : Attribute, IReadOnlyPropertyAttribute
    {
        /// <summary>
        /// One table row pairing a qualifier and a property index with the read-only outcome for
        /// that pair.
        /// </summary>
        private class Rule
        {
            public Dnp3Qualifier Qualifier { get; set; }
            public int Index { get; set; }
            public bool IsReadOnly { get; set; }
        }

        /// <summary>
        /// Indexes 3 and 4 are editable only under Range, index 5 only under Count, and under All
        /// all three are locked.
        /// </summary>
        private Rule[] _rules =
        {
            new Rule { Qualifier = Dnp3Qualifier.Range, Index = 3, IsReadOnly = false },
            new Rule { Qualifier = Dnp3Qualifier.Range, Index = 4, IsReadOnly = false },
            new Rule { Qualifier = Dnp3Qualifier.Range, Index = 5, IsReadOnly = true },

            new Rule { Qualifier = Dnp3Qualifier.Count, Index = 3, IsReadOnly = true },
            new Rule { Qualifier = Dnp3Qualifier.Count, Index = 4, IsReadOnly = true },
            new Rule { Qualifier = Dnp3Qualifier.Count, Index = 5, IsReadOnly = false },

            new Rule { Qualifier = Dnp3Qualifier.All, Index = 3, IsReadOnly = true },
            new Rule { Qualifier = Dnp3Qualifier.All, Index = 4, IsReadOnly = true },
            new Rule { Qualifier = Dnp3Qualifier.All, Index = 5, IsReadOnly = true },
        };

        /// <summary>
        /// The index selects which rows of the table apply to the property carrying this attribute.
        /// </summary>
        public ReadOnlyPropertyVerifierAttribute(int index)
        {
            Index = index;
        }

        public int Index { get; private set; }

        public bool IsReadOnly(IDeviceBinding deviceBinding)
        {
            OutstationCustomRequestBinding customReq = deviceBinding as OutstationCustomRequestBinding;
            foreach (var rule in _rules)
            {
                if (customReq.Qualifier == rule.Qualifier && Index == rule.Index)
                {
                    return rule.IsReadOnly;
                }
            }

            // Any pair missing from the table falls through to read-only, e.g. index 2 under any
            // qualifier.
            return true;
        }
    }
}
