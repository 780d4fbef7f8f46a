namespace Iec104.Server.Bindings.Verifiers
{
    using System;
    using DeviceBinding;

    /// <summary>
    /// Check verifier for ReadOnly property
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class ReadOnlyPropertyVerifierAttribute : Attribute, IReadOnlyPropertyAttribute
    {
        /// <summary>
        /// Rules for ReadOnly property.
        /// </summary>
        private Rule[] _rules =
        {
            new Rule { Iec104Type = 0, Index = 6, IsReadOnly = true },
            new Rule { Iec104Type = 1, Index = 6, IsReadOnly = true },
            new Rule { Iec104Type = 2, Index = 6, IsReadOnly = true },
            new Rule { Iec104Type = 3, Index = 6, IsReadOnly = true },
            new Rule { Iec104Type = 4, Index = 6, IsReadOnly = true },
            new Rule { Iec104Type = 5, Index = 6, IsReadOnly = true },
            new Rule { Iec104Type = 6, Index = 6, IsReadOnly = true },

            new Rule { Iec104Type = 0, Index = 7, IsReadOnly = true },
            new Rule { Iec104Type = 1, Index = 7, IsReadOnly = true },
            new Rule { Iec104Type = 2, Index = 7, IsReadOnly = true },
            new Rule { Iec104Type = 3, Index = 7, IsReadOnly = true },
            new Rule { Iec104Type = 4, Index = 7, IsReadOnly = true },
            new Rule { Iec104Type = 5, Index = 7, IsReadOnly = true },
            new Rule { Iec104Type = 6, Index = 7, IsReadOnly = true },
            new Rule { Iec104Type = 10, Index = 7, IsReadOnly = true },
            new Rule { Iec104Type = 11, Index = 7, IsReadOnly = true },
            new Rule { Iec104Type = 12, Index = 7, IsReadOnly = true },

            new Rule { Iec104Type = 0, Index = 8, IsReadOnly = true },
            new Rule { Iec104Type = 1, Index = 8, IsReadOnly = true },
            new Rule { Iec104Type = 2, Index = 8, IsReadOnly = true },
            new Rule { Iec104Type = 3, Index = 8, IsReadOnly = true },
            new Rule { Iec104Type = 4, Index = 8, IsReadOnly = true },
            new Rule { Iec104Type = 5, Index = 8, IsReadOnly = true },
            new Rule { Iec104Type = 6, Index = 8, IsReadOnly = true },
            new Rule { Iec104Type = 10, Index = 8, IsReadOnly = true },
            new Rule { Iec104Type = 11, Index = 8, IsReadOnly = true },
            new Rule { Iec104Type = 12, Index = 8, IsReadOnly = true },
        };

        /// <summary>
        /// Initializes a new instance of the <see cref="ReadOnlyPropertyVerifierAttribute"/> class.
        /// </summary>
        /// <param name="index">property number for attribute.</param>
        public ReadOnlyPropertyVerifierAttribute(int index)
        {
            // Only 6, 7 and 8 appear as rule indexes, so any other index makes IsReadOnly return
            // false for every type.
            this.Index = index;
        }

        /// <summary>
        /// Gets property number for attribute.
        /// </summary>
        public int Index { get; private set; }

        /// <inheritdoc/>
        public bool IsReadOnly(IDeviceBinding deviceBinding)
        {
            // ObjectType is read from the cast binding, so the attribute is meant for
            // ClientConnectedMappingBinding properties.
            var connected = deviceBinding as ClientConnectedMappingBinding;

            foreach (var rule in this._rules)
            {
                // For example, ObjectType 11 with Index 8 returns true, while ObjectType 13 with
                // Index 7 finds no rule and ends with false.
                if (rule.Iec104Type == connected.ObjectType && rule.Index == this.Index)
                {
                    return rule.IsReadOnly;
                }
            }

            // Unlisted type and index pairs stay editable.
            return false;
        }

        /// <summary>
        /// Rules definitions
        /// </summary>
        private class Rule
        {
            /// <summary>
            /// Object type number the rule applies to.
            /// </summary>
            public int Iec104Type { get; set; }

            /// <summary>
            /// Property number compared with the attribute's Index.
            /// </summary>
            public int Index { get; set; }

            /// <summary>
            /// Value returned when both the type and the index match.
            /// </summary>
            public bool IsReadOnly { get; set; }
        }
    }
}
