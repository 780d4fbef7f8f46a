/*
 * Carries two settable strings, a header and an input tag, with no checks.
 */
namespace DataloggerWizard {
    public class InputParameters {
        public string Header { get; set; }

        public string InputTag { get; set; }
    }
}
