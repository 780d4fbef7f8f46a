namespace PELTELOR.ElreVia.DeviceEditorJ1939.DBC.ElementParser
{
    using System.Collections.Generic;

    /// <summary>
    /// The comment of a message (CM_ BO_) and the comments of its signals (CM_ SG_), by signal name.
    /// </summary>
    public class MessageComment
    {
        public string Comment { get; set; }
        public Dictionary<string, string> SignalComments { get; } = new Dictionary<string, string>();
    }
}
