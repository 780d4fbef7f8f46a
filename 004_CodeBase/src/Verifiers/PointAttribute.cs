using System;

namespace CodeBase.Verifiers
{
    /// <summary>
    /// This attribute specifies a position that represents a number of IO points.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class PointAttribute : Attribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PointAttribute"/> class with a position identifier
        /// </summary>
        /// <param name="positionId">Defines the position that contains a <see cref="Point"/>.</param>
        public PointAttribute(long positionId)
        {
            // Leaves both offsets null, which marks that no variable name or size offset was
            // given.
            PositionId = positionId;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PointAttribute"/> class with a position identifier
        /// and offsets to variable name and size.
        /// </summary>
        /// <param name="positionId">Defines the position that contains a <see cref="Point"/>.</param>
        /// <param name="variableNameOffset">
        ///     The offset to variable name.
        /// </param>
        /// <param name="sizeOffset">
        ///     The offset to size.
        /// </param>
        public PointAttribute(long positionId, short variableNameOffset, short sizeOffset)
        {
            // Offsets locate the variable name and size relative to the position.
            PositionId = positionId;
            VariableNameOffset = variableNameOffset;
            SizeOffset = sizeOffset;
        }

        /// <summary>
        /// Gets the position identifier.
        /// </summary>
        public long PositionId { get; private set; }

        /// <summary>
        /// Gets the variable name offset.
        /// </summary>
        public short? VariableNameOffset { get; private set; }

        /// <summary>
        /// Gets the size offset.
        /// </summary>
        public short? SizeOffset { get; private set; }
    }
}
