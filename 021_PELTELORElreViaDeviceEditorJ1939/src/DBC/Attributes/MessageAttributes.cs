namespace PELTELOR.ElreVia.DeviceEditorJ1939.DBC.Attributes
{
    using System.Collections.Generic;

    /// <summary>
    /// Attribute values (BA_) given to a message and its signals, by signal name.
    /// </summary>
    public class MessageAttributes
    {
        public Dictionary<string, SignalAttributes> Signals { get; } = new Dictionary<string, SignalAttributes>();
    }
}
