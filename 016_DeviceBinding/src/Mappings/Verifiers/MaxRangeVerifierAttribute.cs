using System;

namespace DeviceBinding.Mappings.Verifiers
{
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class MaxRangeVerifierAttribute : Attribute
    {
        /// <summary>
        /// Gets or sets the minimum index.
        /// </summary>
        public int MinIndex { get; set; }

        /// <summary>
        /// Gets or sets the maximum index.
        /// </summary>
        public int MaxIndex { get; set; }
    }
}
