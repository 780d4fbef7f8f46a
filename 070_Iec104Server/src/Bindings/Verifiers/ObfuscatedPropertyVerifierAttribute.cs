namespace Iec104.Server.Bindings.Verifiers
{
    using System;
    using CodeBaseUI.Grid;
    using DeviceBinding;

    /// <summary>
    /// Check verifier for obfuscated property
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class ObfuscatedPropertyVerifierAttribute : Attribute, IObfuscatedPropertyAttribute
    {
        /// <summary>
        /// Rules for obfuscated property
        /// </summary>
        private Rule[] _rules =
        {
            new Rule { Iec104Type = 0, Index = 6, IsObfuscated = true },
            new Rule { Iec104Type = 1, Index = 6, IsObfuscated = true },
            new Rule { Iec104Type = 2, Index = 6, IsObfuscated = true },
            new Rule { Iec104Type = 3, Index = 6, IsObfuscated = true },
            new Rule { Iec104Type = 4, Index = 6, IsObfuscated = true },
            new Rule { Iec104Type = 5, Index = 6, IsObfuscated = true },
            new Rule { Iec104Type = 6, Index = 6, IsObfuscated = true },
            new Rule { Iec104Type = 13, Index = 6, IsObfuscated = true },
            new Rule { Iec104Type = 14, Index = 6, IsObfuscated = true },

            new Rule { Iec104Type = 0, Index = 7, IsObfuscated = true },
            new Rule { Iec104Type = 1, Index = 7, IsObfuscated = true },
            new Rule { Iec104Type = 2, Index = 7, IsObfuscated = true },
            new Rule { Iec104Type = 3, Index = 7, IsObfuscated = true },
            new Rule { Iec104Type = 4, Index = 7, IsObfuscated = true },
            new Rule { Iec104Type = 5, Index = 7, IsObfuscated = true },
            new Rule { Iec104Type = 6, Index = 7, IsObfuscated = true },
            new Rule { Iec104Type = 10, Index = 7, IsObfuscated = true },
            new Rule { Iec104Type = 11, Index = 7, IsObfuscated = true },
            new Rule { Iec104Type = 12, Index = 7, IsObfuscated = true },
            new Rule { Iec104Type = 13, Index = 7, IsObfuscated = true },
            new Rule { Iec104Type = 14, Index = 7, IsObfuscated = true },

            new Rule { Iec104Type = 0, Index = 8, IsObfuscated = true },
            new Rule { Iec104Type = 1, Index = 8, IsObfuscated = true },
            new Rule { Iec104Type = 2, Index = 8, IsObfuscated = true },
            new Rule { Iec104Type = 3, Index = 8, IsObfuscated = true },
            new Rule { Iec104Type = 4, Index = 8, IsObfuscated = true },
            new Rule { Iec104Type = 5, Index = 8, IsObfuscated = true },
            new Rule { Iec104Type = 6, Index = 8, IsObfuscated = true },
            new Rule { Iec104Type = 10, Index = 8, IsObfuscated = true },
            new Rule { Iec104Type = 11, Index = 8, IsObfuscated = true },
            new Rule { Iec104Type = 12, Index = 8, IsObfuscated = true },
            new Rule { Iec104Type = 13, Index = 8, IsObfuscated = true },
            new Rule { Iec104Type = 14, Index = 8, IsObfuscated = true },
        };

        /// <summary>
        /// Initializes a new instance of the <see cref="ObfuscatedPropertyVerifierAttribute"/> class.
        /// </summary>
        /// <param name="index">property number for attribute.</param>
        public ObfuscatedPropertyVerifierAttribute(int index)
        {
            // Compared with Rule.Index, so only 6, 7 and 8 can return true; for example, index 5
            // gives false for every type.
            this.Index = index;
        }

        /// <summary>
        /// Gets property number for attribute.
        /// </summary>
        public int Index { get; private set; }

        /// <inheritdoc/>
        public bool IsObfuscated(IDeviceBinding deviceBinding)
        {
            // ObjectType is read from the cast binding, so this attribute is meant for
            // ClientConnectedMappingBinding properties.
            var connected = deviceBinding as ClientConnectedMappingBinding;

            foreach (var rule in this._rules)
            {
                // For example, ObjectType 10 with Index 7 matches and returns true, while
                // ObjectType 10 with Index 6 finds no rule.
                if (rule.Iec104Type == connected.ObjectType && rule.Index == this.Index)
                {
                    return rule.IsObfuscated;
                }
            }

            // Any type and index pair that is not listed falls back to false.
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
            public bool IsObfuscated { get; set; }
        }
    }
}
