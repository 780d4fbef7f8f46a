using System;

namespace DeviceBinding.Mappings.Verifiers
{
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class DiagnosticsVerifierAttribute : Attribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DiagnosticsVerifierAttribute"/> class.
        /// </summary>
        public DiagnosticsVerifierAttribute(long positionId, short offset)
        {
            PositionId = positionId;
            Offset = offset;
        }

        /// <summary>
        /// Get or set the position ID
        /// </summary>
        public long PositionId { get; private set; }

        /// <summary>
        /// Get or set the offset
        /// </summary>
        public short Offset { get; private set; }
    }
}
