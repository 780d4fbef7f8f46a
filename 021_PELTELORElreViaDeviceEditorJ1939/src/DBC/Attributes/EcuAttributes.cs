namespace PELTELOR.ElreVia.DeviceEditorJ1939.DBC.Attributes
{
    /// <summary>
    /// Attribute values (BA_ ... BU_) given to a network node: its address and its J1939 NAME fields.
    /// </summary>
    public class EcuAttributes
    {
        public byte? StationAddress { get; set; }
        /// <summary>
        /// Null while the node has no NAME attribute.
        /// </summary>
        public EcuName EcuName { get; set; }
    }
}
