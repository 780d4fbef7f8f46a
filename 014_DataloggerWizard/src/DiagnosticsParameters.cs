/*
 * Holds the text entered for each of the six diagnostic mappings, copied directly from the
 * configuration form's mapping controls.
 */
namespace DataloggerWizard
{
    public class DiagnosticsParameters
    {
        public string Done { get; set; }
        public string Busy { get; set; }
        public string Error { get; set; }
        public string Status { get; set; }
        public string CurrentRecord { get; set; }
        public string MissedTriggers { get; set; }
    }
}
