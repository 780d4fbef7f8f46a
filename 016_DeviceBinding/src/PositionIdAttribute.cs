using System;

namespace DeviceBinding
{
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class PositionIdAttribute : Attribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PositionIdAttribute"/> class.
        /// </summary>
        public PositionIdAttribute(long position)
        {
            Position = position;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PositionIdAttribute"/> class.
        /// </summary>
        public PositionIdAttribute(long position, short offset)
            : this(position)
        {
            // Offset stays null when only a position is given.
            Offset = offset;
        }

        /// <summary>
        /// Get or set the position
        /// </summary>
        public long Position { get; private set; }

        /// <summary>
        /// Get or set the offset
        /// </summary>
        public short? Offset { get; private set; }
    }
}
