namespace PELTELOR.ElreVia.DeviceEditorJ1939.Controls.MemoryView
{
    /// <summary>
    /// Position of a signal inside the memory view.
    /// </summary>
    internal class SignalPositionInfo
    {
        /// <summary>
        /// Pairs a signal index with a bit index; both setters are public, so a stored position can
        /// be moved after creation.
        /// </summary>
        public SignalPositionInfo(int signalIndex, int bitIndex)
        {
            SignalIndex = signalIndex;
            BitIndex = bitIndex;
        }

        public int SignalIndex { get; set; }

        public int BitIndex { get; set; }
    }
}
