namespace PELTELOR.ElreVia.DeviceEditorProfibus.Scan
{
    /// <summary>
    /// Header byte of a DP configuration identifier. Bits 0-3 hold the data length less one,
    /// bits 4-5 the direction (0 marks the special identifier format), bit 6 word structure and
    /// bit 7 consistency.
    /// </summary>
    internal class ConfigIdentifier
    {
        private readonly byte value;

        internal ConfigIdentifier(byte value)
        {
            this.value = value;
        }

        internal bool IsSpecialIdentifierFormat { get { return (value & 0x30) == 0; } }

        internal bool HasInputs { get { return (value & 0x10) != 0; } }

        internal bool HasOutputs { get { return (value & 0x20) != 0; } }

        internal bool WordStructureUsed { get { return (value & 0x40) != 0; } }

        internal int DataLength { get { return (value & 0x0F) + 1; } }
    }

    /// <summary>
    /// Header byte of a special identifier format: bits 0-3 give the count of manufacturer
    /// specific bytes, bit 6 announces an input and bit 7 an output length octet.
    /// </summary>
    internal class SpecialConfigIdentifier
    {
        private readonly byte value;

        internal SpecialConfigIdentifier(byte value)
        {
            this.value = value;
        }

        internal bool HasInputs { get { return (value & 0x40) != 0; } }

        internal bool HasOutputs { get { return (value & 0x80) != 0; } }

        internal int ManufacturerSpecificDataLength { get { return value & 0x0F; } }
    }

    /// <summary>
    /// Length octet following a special identifier: bits 0-5 hold the length less one, bit 6
    /// word structure and bit 7 consistency.
    /// </summary>
    internal class LengthOctet
    {
        private readonly byte value;

        internal LengthOctet(byte value)
        {
            this.value = value;
        }

        internal int Length { get { return (value & 0x3F) + 1; } }

        internal bool WordStructure { get { return (value & 0x40) != 0; } }

        /// <summary>
        /// The extended format counts its data types in bytes, so it takes no word structure.
        /// </summary>
        internal bool IsValidExtendedFormat { get { return !WordStructure; } }
    }

    /// <summary>
    /// One station found on the bus by a scan.
    /// </summary>
    internal class ScanInfo
    {
        internal ushort stationAddress;
        internal uint identNr;
        internal bool isMaster;
    }
}
