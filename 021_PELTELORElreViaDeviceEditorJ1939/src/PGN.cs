namespace PELTELOR.ElreVia.DeviceEditorJ1939
{
    using System;
    using DAOLayer;

    /// <summary>
    /// An 18-bit parameter group number: reserved bit (17), data page (bit 16), PDU format (bits
    /// 8-15) and PDU specific (bits 0-7).
    /// </summary>
    [Serializable]
    public class PGN
    {
        private uint _pgn;

        public uint uiPgn
        {
            get { return _pgn; }
            set { _pgn = value & 0x3FFFF; }
        }

        public byte PDUFormat
        {
            get { return (byte)((_pgn >> 8) & 0xFF); }
            set { _pgn = (_pgn & 0x300FF) | ((uint)value << 8); }
        }

        public byte Datapage
        {
            get { return (byte)((_pgn >> 16) & 1); }
            set { _pgn = (_pgn & 0x2FFFF) | ((uint)(value & 1) << 16); }
        }

        public byte Reserved
        {
            get { return (byte)((_pgn >> 17) & 1); }
            set { _pgn = (_pgn & 0x1FFFF) | ((uint)(value & 1) << 17); }
        }

        public byte PDUSpecific
        {
            get { return (byte)(_pgn & 0xFF); }
            set { _pgn = (_pgn & 0x3FF00) | value; }
        }

        /// <summary>
        /// PDU format up to 239 is peer-to-peer (the PDU-specific byte is a destination address),
        /// 240 to 255 broadcast.
        /// </summary>
        public ParameterGroup.PGType Type => PDUFormat <= 239 ? ParameterGroup.PGType.P2P : ParameterGroup.PGType.BROADCAST;
    }
}
