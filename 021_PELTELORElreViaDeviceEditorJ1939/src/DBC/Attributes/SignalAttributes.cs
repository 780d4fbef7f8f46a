namespace PELTELOR.ElreVia.DeviceEditorJ1939.DBC.Attributes
{
    /// <summary>
    /// Attribute values (BA_ ... SG_) given to a signal.
    /// </summary>
    public class SignalAttributes
    {
        public uint? SPN { get; set; }
    }
}
