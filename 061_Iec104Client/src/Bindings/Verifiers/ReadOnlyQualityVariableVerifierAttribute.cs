namespace Iec104.Client.Bindings.Verifiers
{
    using System;
    using System.Linq;

    using CodeBaseUI.Grid;

    using DeviceBinding;

    /// <summary>
    /// A read-only verifier for the quality variable parameter within the 104 CLIENT mapping binding.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class ReadOnlyQualityVariableVerifierAttribute : Attribute, IReadOnlyPropertyAttribute, IObfuscatedPropertyAttribute
    {
        /// <summary>
        /// These types does not have "Quality" index.
        /// </summary>
        private static readonly int[] NoQuality = { 7, 8, 9, 10, 11, 12, 14 };

        /// <summary>
        /// Initializes a new instance of the <see cref="ReadOnlyQualityVariableVerifierAttribute"/> class.
        /// </summary>
        /// <param name="index">The index of parameter associated with this attribute.</param>
        public ReadOnlyQualityVariableVerifierAttribute(int index)
        {
            // Index is the position offset of the parameter this attribute applies to, for example
            // QualityVariableOffSet.
            Index = index;
        }

        /// <inheritdoc />
        public int Index { get; private set; }

        /// <inheritdoc />
        public bool IsObfuscated(IDeviceBinding deviceBinding)
        {
            // A read-only quality variable is also hidden.
            return IsReadOnly(deviceBinding);
        }

        /// <inheritdoc />
        public bool IsReadOnly(IDeviceBinding deviceBinding)
        {
            var binding = deviceBinding as SectorMappingBinding;
            return NoQuality.Contains(binding.ObjectType);
        }
    }
}
