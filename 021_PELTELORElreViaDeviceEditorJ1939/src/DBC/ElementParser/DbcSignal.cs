namespace PELTELOR.ElreVia.DeviceEditorJ1939.DBC.ElementParser
{
    using System.Collections.Generic;

    /// <summary>
    /// One signal line (SG_) of a message in a message file.
    /// </summary>
    public class DbcSignal
    {
        public string Name { get; set; }
        public ushort StartBit { get; set; }
        public ushort Length { get; set; }
        public ByteOrder Order { get; set; }
        public bool Signed { get; set; }
        public double Factor { get; set; }
        public double Offset { get; set; }
        public double Min { get; set; }
        public double Max { get; set; }
        public string Unit { get; set; }
        public List<string> Receiver { get; set; }
        /// <summary>
        /// True for the signal whose value selects the multiplexed signals (M).
        /// </summary>
        public bool IsMultiplexor { get; set; }
        /// <summary>
        /// True for a signal sent only for one multiplexer value (mN).
        /// </summary>
        public bool IsMultiplexedSignal { get; set; }
        public uint MultiplexerSwitchValue { get; set; }
    }
}
