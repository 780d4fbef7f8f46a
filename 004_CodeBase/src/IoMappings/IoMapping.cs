namespace CodeBase.IoMappings
{
    using System.Diagnostics.CodeAnalysis;
    using PELTELOR.ElreVia.DeviceObject;

    /// <summary>
    /// A IoMapping is the bridge between an ADD-ON variable and a device.
    /// </summary>
    public class IoMapping
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="IoMapping" /> class.
        /// </summary>
        /// <param name="variableName">Name of the variable.</param>
        /// <param name="byteAddress">The byte address.</param>
        /// <param name="bitAddress">The bit address.</param>
        /// <param name="channelType">Type of the channel.</param>
        /// <param name="positionId">The position identifier.</param>
        internal IoMapping(string variableName, int byteAddress, int bitAddress, ChannelType channelType, long positionId)
        {
            // Byte and bit addresses are stored as given, with no range check.
            VariableName = variableName;
            Byte = byteAddress;
            Bit = bitAddress;
            ChannelType = channelType;
            PositionId = positionId;
        }

        /// <summary>
        /// Gets or sets the interface/variable.
        /// </summary>
        /// <value>The interface/variable.</value>
        [SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1624:PropertySummaryDocumentationMustOmitSetAccessorWithRestrictedAccess", Justification = "TODO: Fix and remove this when possible.")]
        public string VariableName
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets or sets the byte address.
        /// </summary>
        /// <value>The byte address.</value>
        [SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1624:PropertySummaryDocumentationMustOmitSetAccessorWithRestrictedAccess", Justification = "TODO: Fix and remove this when possible.")]
        public int Byte
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets or sets the bit address.
        /// </summary>
        /// <value>The bit address.</value>
        [SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1624:PropertySummaryDocumentationMustOmitSetAccessorWithRestrictedAccess", Justification = "TODO: Fix and remove this when possible.")]
        public int Bit
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the type of the channel.
        /// </summary>
        /// <value>The type of the channel.</value>
        [SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1624:PropertySummaryDocumentationMustOmitSetAccessorWithRestrictedAccess", Justification = "TODO: Fix and remove this when possible.")]
        public ChannelType ChannelType
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the position identifier.
        /// </summary>
        /// <value>The position identifier.</value>
        [SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1624:PropertySummaryDocumentationMustOmitSetAccessorWithRestrictedAccess", Justification = "TODO: Fix and remove this when possible.")]
        public long PositionId
        {
            get;
            private set;
        }
    }
}
