using PELTELOR.ElreVia.ProfinetIO.PNStructures;

namespace PELTELOR.ElreVia.ProfinetIO.OnlineServices
{
    /// <summary>
    /// The text of one diagnosis: message and help, with the extended diagnosis where there is one.
    /// </summary>
    internal class DiagMessage
    {
        internal string message;
        internal string help;
        internal bool hasExtDiag;
        internal string extMessage;
        internal string extHelp;
        internal ChannelDiagnosisItem channelDiag;
        internal DiagnosisSeverity severity;
    }
}
