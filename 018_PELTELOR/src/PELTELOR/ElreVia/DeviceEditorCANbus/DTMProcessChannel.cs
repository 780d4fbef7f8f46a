/*
 * Field holder for one process channel parsed from XML; ReadPDOSettings matches it to mapping
 * entries by index, subindex and parameter id.
 */
namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
    /// <summary>
    /// For parsing of XML. Sorry.
    /// </summary>
    class DTMProcessChannel
    {
        internal int iBitLength;
        internal bool bIsInput;
        internal bool bIsOutput;
        internal ushort uiIndex;
        internal byte bySubIndex;
        internal ushort uiCobId;
        /// <summary>
        /// ReadPDOSettings subtracts the lengths of earlier mapping entries of the same PDO from
        /// this value.
        /// </summary>
        internal uint uiBitOffset;
        internal string stDataType = string.Empty;
        internal string stUnit = string.Empty;
        internal string stIecDataType = string.Empty;
        internal string stParamName = string.Empty;
        internal string stParamId = string.Empty;
        internal string stDescription = string.Empty;
        internal string stFrameApplicationTag = string.Empty;
    }
}
