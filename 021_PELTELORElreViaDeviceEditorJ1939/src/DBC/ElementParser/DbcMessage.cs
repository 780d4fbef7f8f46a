namespace PELTELOR.ElreVia.DeviceEditorJ1939.DBC.ElementParser
{
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// One message (BO_) of a message file with its signals.
    /// </summary>
    public class DbcMessage
    {
        public uint Id { get; set; }
        public string Name { get; set; }
        public uint Length { get; set; }
        public string Sender { get; set; }
        public List<DbcSignal> Signals { get; } = new List<DbcSignal>();

        /// <summary>
        /// The signals sent with the first multiplexer value that occurs in the message: all plain
        /// signals, the multiplexor and the multiplexed signals of that value.
        /// </summary>
        public List<DbcSignal> GetFirstMultiplexorLayout()
        {
            var first = Signals.FirstOrDefault(signal => signal.IsMultiplexedSignal);

            return Signals.Where(signal => !signal.IsMultiplexedSignal ||
                                           signal.MultiplexerSwitchValue == first.MultiplexerSwitchValue).ToList();
        }
    }
}
