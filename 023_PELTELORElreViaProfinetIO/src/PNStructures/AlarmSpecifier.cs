/*
 * Wraps the raw AlarmSpecifier word and exposes its fields as bit tests. The sequence number sits
 * in the low 11 bits (0 to 2047) and the flags in bits 11, 12, 13 and 15; bit 14 is not read.
 */
namespace PELTELOR.ElreVia.ProfinetIO.PNStructures
{
    /// <summary>
    /// The AlarmSpecifier word of an alarm: sequence number (bits 0-10) and diagnosis flags.
    /// </summary>
    internal class AlarmSpecifier
    {
        private readonly ushort value;

        internal AlarmSpecifier(ushort value)
        {
            this.value = value;
        }

        internal ushort SequenceNumber
        {
            // Example: 0x0805 gives sequence number 5 and sets ChannelDiagnosis.
            get { return (ushort)(value & 0x07FF); }
        }

        internal bool ChannelDiagnosis
        {
            get { return (value & 0x0800) != 0; }
        }

        internal bool ManufacturerSpecificDiagnosis
        {
            get { return (value & 0x1000) != 0; }
        }

        internal bool SubmoduleDiagnosisState
        {
            get { return (value & 0x2000) != 0; }
        }

        internal bool ARDiagnosisState
        {
            get { return (value & 0x8000) != 0; }
        }
    }
}
